using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AppNamespace
{
    /// <summary>
    /// The fixed side-on camera of the 3D scene. The level scrolls by moving the actors, so the
    /// camera only shakes. On the plane Z = -12, where players and enemies fly, a world unit is
    /// about 65 pixels: the ground (Y = 0) lies at screen Y 650, where bullets hit the ground,
    /// world Y 9 at the players' top edge (73) and Y 10, where enemies count as gone, at the top.
    /// </summary>
    public class CameraManager3D
    {
        public enum State
        {
            SPEECH,
        }

        // The same field of view and depth range as App's copy of this frustum for the shadows.
        private const float FOV_DEGREES = 35.0f;
        private const float NEAR_PLANE = 1.0f;
        private const float FAR_PLANE = 25.0f;

        public State m_State;
        public Matrix m_CameraViewMatrix;
        public Matrix m_CameraProjectionMatrix;
        // The camera position, and the point it looks at.
        public Vector3 m_CameraTarget;
        public Vector3 m_CameraLookAt;

        private float m_ShakeTime;
        private float m_ShakeAmount;

        public void Init()
        {
            m_CameraTarget = new Vector3(0, 4.5f, 5.5f);
            m_CameraLookAt = new Vector3(0, 4.5f, -12.0f);
            m_ShakeTime = 0;
            m_CameraProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(FOV_DEGREES), Program.m_App.GraphicsDevice.Viewport.AspectRatio, NEAR_PLANE, FAR_PLANE);
            m_CameraViewMatrix = Matrix.CreateLookAt(m_CameraTarget, m_CameraLookAt, Vector3.Up);
        }

        public void Update()
        {
            Vector3 shake = Vector3.Zero;
            if (m_ShakeTime > Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds)
            {
                shake.X = ((float)Program.m_App.m_Rand.NextDouble() * 2 - 1) * m_ShakeAmount;
                shake.Y = ((float)Program.m_App.m_Rand.NextDouble() * 2 - 1) * m_ShakeAmount;
            }
            m_CameraViewMatrix = Matrix.CreateLookAt(m_CameraTarget + shake, m_CameraLookAt + shake, Vector3.Up);
        }

        /// <summary>
        /// Shakes the camera by up to amount world units each way for time ms.
        /// </summary>
        public void Shake(float time, float amount)
        {
            m_ShakeTime = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds + time;
            m_ShakeAmount = amount;
        }

        /// <summary>
        /// The screen pixel of a world point; Z is its depth, which Viewport.Unproject takes back.
        /// </summary>
        public Vector3 WorldToScreen(Vector3 world)
        {
            return Program.m_App.GraphicsDevice.Viewport.Project(world, m_CameraProjectionMatrix, m_CameraViewMatrix, Matrix.Identity);
        }
    }
}
