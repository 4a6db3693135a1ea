using Microsoft.Xna.Framework;

namespace AppNamespace
{
    public static class Util
    {
        /// <summary>
        /// The launch velocity that reaches 'to' from 'from' after 'time' frames, for a body that
        /// each frame first loses 'gravity' from its Y velocity and then moves by its velocity (as
        /// the ice cream and mud updates do). After n frames it has fallen gravity*n*(n+1)/2.
        /// </summary>
        public static Vector2 CalcVelocityReq(Vector2 from, Vector2 to, int time, float gravity)
        {
            Vector2 vel;
            vel.X = (to.X - from.X) / time;
            vel.Y = (to.Y - from.Y + gravity * time * (time + 1) * 0.5f) / time;
            return vel;
        }
    }
}
