// Stand-in for the RoundLine library (an outside line-drawing library that cannot be had here):
// a line from one point to another, with its own alpha, drawn by RoundLineManager.
using Microsoft.Xna.Framework;

namespace RoundLineCode
{
	public class RoundLine
	{
		public Vector2 m_P0;
		public Vector2 m_P1;
		public float alpha = 1.0f;

		public RoundLine(Vector2 p0, Vector2 p1)
		{
			Move(p0, p1);
		}

		public void Move(Vector2 p0, Vector2 p1)
		{
			m_P0 = p0;
			m_P1 = p1;
		}
	}
}
