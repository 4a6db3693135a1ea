/*
 * Moves a 2D camera, whose position is the view's top-left corner, toward the first player. Update
 * refreshes the target unless paused, eases each axis toward the target minus part of the screen
 * size, adds random shake and then clamps. Reset snaps straight to the centred view.
 */
using Maths;
using Microsoft.Xna.Framework;

namespace AppNamespace
{
	public class CameraManager
	{
		public Vector2 m_Position = new Vector2(0, 0);
		public Vector2 m_Target = new Vector2(0, 0);

		public bool m_Pause;
		/// <summary>
		/// Each Update with a positive count decrements it and jitters both axes by up to 3.5 units
		/// either way.
		/// </summary>
		public int m_ShakeFrames;

		public void Update()
		{
			if (!m_Pause)
			{
				m_Target.X = Program.m_PlayerManager.m_Player[0].m_Position.X;
				m_Target.Y = Program.m_PlayerManager.m_Player[0].m_Position.Y;
			}

			m_Position.X = Fn.LerpCosT(m_Position.X, m_Target.X - Program.m_App.m_fScreenX * 0.5f, 0.001f, 0.2f);

			if (IsBossLevel())
			{
				// Boss levels subtract 0.7 of the screen height, so the player sits 70% of the way
				// down the view instead of centred.
				m_Position.Y = Fn.LerpCosT(m_Position.Y, m_Target.Y - Program.m_App.m_fScreenY * 0.7f, 0.05f, 0.2f);
			}
			else
			{
				m_Position.Y = Fn.LerpCosT(m_Position.Y, m_Target.Y - Program.m_App.m_fScreenY * 0.5f, 0.001f, 0.2f);
			}

			if (m_ShakeFrames > 0)
			{
				m_ShakeFrames--;
				m_Position.X += ((float)Program.m_App.m_Rand.NextDouble() - 0.5f) * 7;
				m_Position.Y += ((float)Program.m_App.m_Rand.NextDouble() - 0.5f) * 7;
			}

			// Clamping after shake keeps the jitter inside the level.
			CheckBounds();
		}

		public void Reset()
		{
			m_Target.X = Program.m_PlayerManager.m_Player[0].m_Position.X;
			m_Target.Y = Program.m_PlayerManager.m_Player[0].m_Position.Y;
			m_Position.X = m_Target.X - Program.m_App.m_fScreenX * 0.5f;
			m_Position.Y = m_Target.Y - Program.m_App.m_fScreenY * 0.5f;
			m_Pause = false;
			CheckBounds();
		}

		public void CheckBounds()
		{
			if (m_Position.X < 0)
				m_Position.X = 0;

			if (m_Position.X > Program.m_App.m_LevelWidth - Program.m_App.m_fScreenX)
				m_Position.X = Program.m_App.m_LevelWidth - Program.m_App.m_fScreenX;

			if (m_Position.Y < 0)
				m_Position.Y = 0;

			if (m_Position.Y > Program.m_App.m_LevelHeight - Program.m_App.m_fScreenY)
				m_Position.Y = Program.m_App.m_LevelHeight - Program.m_App.m_fScreenY;
		}

		public bool IsBossLevel() 
		{
			if (Program.m_App.m_Level == 5 || 
				Program.m_App.m_Level == 10 || 
				Program.m_App.m_Level == 15 || 
				Program.m_App.m_Level == 20)
				return true;

			return false;
		}
	}
}
