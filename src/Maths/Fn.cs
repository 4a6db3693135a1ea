using System;
using Microsoft.Xna.Framework;

namespace Maths
{
	/// <summary>
	/// Float helpers for easing positions and angles towards a target, a little each frame.
	/// </summary>
	public static class Fn
	{
		/// <summary>
		/// Moves from towards to by a share of the gap. The share grows with the gap along a
		/// cosine curve, from nothing when the two meet to maxT once the gap reaches
		/// maxT / rate, so small gaps close gently and large ones quickly.
		/// </summary>
		public static float LerpCosT(float from, float to, float rate, float maxT)
		{
			float gap = to - from;
			return from + gap * CosT(gap, rate, maxT);
		}

		/// <summary>
		/// LerpCosT for angles in radians: turns the short way round.
		/// </summary>
		public static float ClerpT(float from, float to, float rate, float maxT)
		{
			float gap = MathHelper.WrapAngle(to - from);
			return from + gap * CosT(gap, rate, maxT);
		}

		/// <summary>
		/// Turns the angle from towards to by the share t of the gap, the short way round.
		/// </summary>
		public static float Clerp(float from, float to, float t)
		{
			return from + MathHelper.WrapAngle(to - from) * t;
		}

		/// <summary>
		/// The same angle within -pi..pi.
		/// </summary>
		public static float NormRot(float r)
		{
			return MathHelper.WrapAngle(r);
		}

		private static float CosT(float gap, float rate, float maxT)
		{
			float x = Math.Min(Math.Abs(gap) * rate / maxT, 1.0f);
			return maxT * (1.0f - (float)Math.Cos(x * Math.PI)) * 0.5f;
		}
	}
}
