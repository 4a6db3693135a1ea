using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AppNamespace
{
	/// <summary>
	/// The map (MAP): the level select. A level from 1 to the level reached (at most NUM_LEVELS)
	/// can be chosen; A plays it, B goes back to the main menu.
	/// </summary>
	public class Map
	{
		private static Vector2 MAP_TITLE_POS = new Vector2(140.0f, 70.0f);
		private static Vector2 MAP_LEVEL_POS = new Vector2(900.0f, 70.0f);

		private App m_App;
		private int m_Selected = 1;
		private float m_MenuMoveTime;
		private int m_PlaneFrame;

		public Map(App app)
		{
			m_App = app;
		}

		/// <summary>
		/// The highest level that may be chosen.
		/// </summary>
		private int LastOpenLevel()
		{
			return Math.Min(m_App.m_LevelReached, App.NUM_LEVELS);
		}

		/// <summary>
		/// Where a level sits on the map: left to right along a winding route.
		/// </summary>
		private static Vector2 LevelPosition(int level)
		{
			return new Vector2(160.0f + (level - 1) * 87.0f, 330.0f + 70.0f * (float)Math.Sin(level * 1.3f));
		}

		public void Start()
		{
			m_Selected = MathHelper.Clamp(m_App.m_Level, 1, LastOpenLevel());
		}

		public void Stop()
		{
			m_PlaneFrame = 0;
		}

		public void Update()
		{
			Player player = Program.m_PlayerManager.GetPrimaryPlayer();
			player.m_GamepadState = GamePad.GetState(m_App.m_PlayerOnePadId);
			if (!m_App.Fading())
			{
				HandleInput(player);
			}
			player.m_OldGamepadState = player.m_GamepadState;
		}

		private void HandleInput(Player player)
		{
			if (player.Debounce(Buttons.A))
			{
				// A level played before continues, a new one starts; both load it and go in game.
				Program.m_SoundManager.Play((int)SoundManager.SFX.MenuSelectSound);
				m_App.m_Level = m_Selected;
				m_App.m_NextState = (m_App.m_LevelsVisited[m_Selected] != 0) ? App.STATE.CONTINUEGAME : App.STATE.NEWGAME;
				m_App.m_bFadeMusic = true;
				m_App.StartFade(false);
				return;
			}
			if (player.Debounce(Buttons.B))
			{
				Program.m_SoundManager.Play((int)SoundManager.SFX.MenuBackSound);
				m_App.m_NextState = App.STATE.MAINMENU;
				m_App.StartFade(false);
				return;
			}

			GamePadState pad = player.m_GamepadState;
			float LRMotion = FrontEnd.Motion(pad.ThumbSticks.Left.X, pad.DPad.Right, pad.DPad.Left);
			float UDMotion = FrontEnd.Motion(pad.ThumbSticks.Left.Y, pad.DPad.Up, pad.DPad.Down);
			float now = (float)m_App.m_GameTime.TotalGameTime.TotalMilliseconds;
			if (m_MenuMoveTime < now)
			{
				int dir = 0;
				if (LRMotion > 0.9f || UDMotion > 0.9f)
					dir = 1;
				if (LRMotion < -0.9f || UDMotion < -0.9f)
					dir = -1;
				// Levels beyond the level reached stay shut.
				if (dir != 0 && m_Selected + dir >= 1 && m_Selected + dir <= LastOpenLevel())
				{
					m_Selected += dir;
					m_MenuMoveTime = now + 250;
					Program.m_SoundManager.Play((int)SoundManager.SFX.MapMoveSound);
				}
			}
		}

		public void Draw()
		{
			SpriteBatch sb = m_App.m_SpriteBatch;
			FrontEnd frontEnd = m_App.m_FrontEnd;
			m_App.GraphicsDevice.Clear(Color.Black);
			sb.Begin();
			sb.Draw(m_App.m_MapBackground, Vector2.Zero, Color.White);

			// Finished levels carry a medal, the open one the war logo, and Dr Weevil waits at the last.
			for (int level = 1; level <= App.NUM_LEVELS; level++)
			{
				Vector2 p = LevelPosition(level);
				if (level < m_App.m_LevelReached)
					DrawCentred(m_App.m_MapMedalTexture, p);
				else if (level <= LastOpenLevel())
					DrawCentred(m_App.m_WarLogoTexture, p);
				if (level == App.NUM_LEVELS)
					DrawCentred(m_App.m_MapWeevilTexture, p + new Vector2(0.0f, -80.0f));

				Color c = new Color(48, 48, 48, 255);
				if (level == m_Selected)
					c = frontEnd.HIGHLIGHT_COL;
				else if (level <= LastOpenLevel())
					c = frontEnd.LOWLIGHT_COL;
				sb.DrawString(m_App.m_HudFont, string.Format("{0}", level), p + new Vector2(-10.0f, 30.0f), c);
			}

			// The small plane sits on the chosen level; its sheet is a strip of square frames.
			Texture2D plane = m_App.m_MapPlaneTexture;
			int frames = Math.Max(1, plane.Width / Math.Max(1, plane.Height));
			m_PlaneFrame++;
			Rectangle source = new Rectangle(((m_PlaneFrame / 4) % frames) * (plane.Width / frames), 0, plane.Width / frames, plane.Height);
			sb.Draw(plane, LevelPosition(m_Selected) + new Vector2(0.0f, -40.0f), source, Color.White, 0, new Vector2(source.Width / 2, source.Height / 2), 1.0f, SpriteEffects.None, 0);

			Text text = m_App.m_MenuText;
			text.mColor = frontEnd.TITLE_COL;
			text.Position = MAP_TITLE_POS;
			text.mText = m_App.GetText(App.TEXTID.SELECT_LEVEL);
			text.Draw(sb);

			text.mColor = frontEnd.HIGHLIGHT_COL;
			text.Position = MAP_LEVEL_POS;
			text.mText = m_App.GetText(App.TEXTID.LEVEL) + string.Format("{0}", m_Selected);
			text.Draw(sb);

			frontEnd.DrawFooter(App.TEXTID.SELECT, App.TEXTID.BACK);
			sb.End();
		}

		private void DrawCentred(Texture2D texture, Vector2 pos)
		{
			m_App.m_SpriteBatch.Draw(texture, pos, null, Color.White, 0, new Vector2(texture.Width / 2, texture.Height / 2), 1.0f, SpriteEffects.None, 0);
		}
	}
}
