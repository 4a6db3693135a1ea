/*
 * Shows the results after a level: Start ranks every player by level score, and Draw lists each
 * joined player's pad number, place, level score and total, then lives and medals. Update waits
 * for A on the primary player's pad. A opens the next level, saves the game and fades to MAP. Draw
 * keeps running through that fade, so it reads the level number captured in Start and shows the
 * save status while m_bSaving is set.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AppNamespace
{
	/// <summary>
	/// The level end (LEVEL_END): each player's rank, level score and total, then on A the next
	/// level is opened, the progress saved and the game goes to the map.
	/// </summary>
	public class LevelEnd
	{
		private static Vector2 RESULTS_TOP = new Vector2(200.0f, 180.0f);
		private static Vector2 RESULTS_OFFSET = new Vector2(0.0f, 55.0f);

		private App m_App;
		/// <summary>
		/// Copied in Start because A calls IncrementLevel before the fade-out ends, and Draw would
		/// otherwise title the results with the next level.
		/// </summary>
		private int m_FinishedLevel;
		private bool m_bSaving;

		public LevelEnd(App app)
		{
			m_App = app;
		}

		public void Start()
		{
			m_FinishedLevel = m_App.m_Level;
			m_bSaving = false;

			// A player's rank counts the joined players with a higher level score: 0 is first.
			for (int i = 0; i < 4; i++)
			{
				Player player = Program.m_PlayerManager.m_Player[i];
				player.m_Rank = 0;
				// Ties share a place: level scores 300, 500 and 300 give ranks 1, 0 and 1, and
				// nobody gets 2. Unjoined players (m_Id -1) are given a rank too, but they are
				// never counted against anyone.
				for (int j = 0; j < 4; j++)
				{
					Player other = Program.m_PlayerManager.m_Player[j];
					if (other.m_Id != -1 && other.m_LevelScore > player.m_LevelScore)
						player.m_Rank++;
				}
			}
		}

		public void Stop()
		{
			m_bSaving = false;
		}

		public void Update()
		{
			Player player = Program.m_PlayerManager.GetPrimaryPlayer();
			player.m_GamepadState = GamePad.GetState(m_App.m_PlayerOnePadId);
			// Ignoring A while fading keeps a second press from raising the level and saving again
			// before the state changes.
			if (!m_App.Fading() && player.Debounce(Buttons.A))
			{
				Program.m_SoundManager.Play((int)SoundManager.SFX.MenuSelectSound);
				m_App.IncrementLevel();
				Program.m_LoadSaveManager.SaveGame();
				m_bSaving = true;
				m_App.m_NextState = App.STATE.MAP;
				m_App.StartFade(false);
			}
			player.m_OldGamepadState = player.m_GamepadState;
		}

		public void Draw()
		{
			SpriteBatch sb = m_App.m_SpriteBatch;
			FrontEnd frontEnd = m_App.m_FrontEnd;
			Text text = m_App.m_MenuText;
			m_App.GraphicsDevice.Clear(Color.Black);
			sb.Begin();
			sb.Draw(m_App.m_LevelEndBackground, Vector2.Zero, Color.White);

			text.mColor = frontEnd.TITLE_COL;
			text.Position = RESULTS_TOP - FrontEnd.MENU_TOP_OFFSET;
			if (m_FinishedLevel == App.NUM_LEVELS)
				text.mText = m_App.GetText(App.TEXTID.GAME_WIN);
			else
				text.mText = m_App.GetText(App.TEXTID.LEVEL) + string.Format("{0}", m_FinishedLevel);
			text.Draw(sb);

			Vector2 p = RESULTS_TOP;
			for (int i = 0; i < 4; i++)
			{
				Player player = Program.m_PlayerManager.m_Player[i];
				if (player.m_Id != -1)
				{
					text.mColor = (player.m_Rank == 0) ? frontEnd.HIGHLIGHT_COL : frontEnd.LOWLIGHT_COL;
					text.Position = p;
					text.mText = string.Format("{0}p  ", i + 1) + m_App.GetText(App.TEXTID.FIRST + player.m_Rank) +
						string.Format("  {0}  ", player.m_LevelScore) + m_App.GetText(App.TEXTID.TOTAL) + string.Format("{0}", player.m_Score);
					text.Draw(sb);
					p += RESULTS_OFFSET;
				}
			}

			text.mColor = frontEnd.LOWLIGHT_COL;
			text.Position = p + RESULTS_OFFSET;
			text.mText = m_App.GetText(App.TEXTID.LIVES) + string.Format(" {0}  ", m_App.m_Lives) + m_App.GetText(App.TEXTID.MEDALS) + string.Format(" {0}", m_App.m_Medals);
			text.Draw(sb);

			frontEnd.DrawFooter(App.TEXTID.ATOCONTINUE);
			frontEnd.DrawSaveStatus(m_bSaving);
			sb.End();
		}
	}
}
