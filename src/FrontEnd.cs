using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace AppNamespace
{
	/// <summary>
	/// The main menu (MAINMENU): Continue Game (when a save exists), New Game, Options, Unlock Full
	/// Game (trial only) and Exit Game. Its colours are also those of the pause menu in App.
	/// </summary>
	public class FrontEnd
	{
		public Color TITLE_COL = new Color(255, 200, 40);
		public Color HIGHLIGHT_COL = Color.White;
		public Color LOWLIGHT_COL = new Color(150, 150, 150);

		private static Vector2 MENU_TOP = new Vector2(500.0f, 250.0f);
		private static Vector2 MENU_OFFSET = new Vector2(0.0f, 75.0f);
		public static Vector2 MENU_TOP_OFFSET = new Vector2(0.0f, 110.0f);
		private static Vector2 FOOTER_POS = new Vector2(150.0f, 495.0f);
		private static Vector2 SAVE_STATUS_POS = new Vector2(800.0f, 575.0f);

		private App m_App;
		private App.TEXTID m_SubMenuState = App.TEXTID.CONTINUE;
		private bool m_bAreYouSure;
		private float m_MenuMoveTime;

		public FrontEnd(App app)
		{
			m_App = app;
		}

		public void Start()
		{
			m_bAreYouSure = false;
			if (!ItemAvailable(m_SubMenuState))
			{
				m_SubMenuState = App.TEXTID.NEW;
			}
		}

		public void Stop()
		{
			m_bAreYouSure = false;
		}

		/// <summary>
		/// Continue only shows when a save exists, and Unlock Full Game only in trial mode.
		/// </summary>
		private bool ItemAvailable(App.TEXTID id)
		{
			if (id == App.TEXTID.CONTINUE)
				return m_App.m_bSaveExists;
			if (id == App.TEXTID.BUY)
				return Guide.IsTrialMode;
			return true;
		}

		private Vector2 ItemPosition(App.TEXTID id)
		{
			Vector2 p = MENU_TOP;
			for (App.TEXTID t = App.TEXTID.CONTINUE; t < id; t++)
			{
				if (ItemAvailable(t))
					p += MENU_OFFSET;
			}
			return p;
		}

		/// <summary>
		/// Stick beyond the dead zone, or the D-pad, which overrides it: +1 for plus, -1 for minus.
		/// </summary>
		public static float Motion(float stick, ButtonState plus, ButtonState minus)
		{
			if (Math.Abs(stick) < 0.25f)
				stick = 0.0f;
			if (plus == ButtonState.Pressed)
				stick = 1.0f;
			if (minus == ButtonState.Pressed)
				stick = -1.0f;
			return stick;
		}

		public void Update()
		{
			// The player-one pad is read here, as in the buy screen, because players are not
			// updated in the menus. Input is ignored while fading.
			Player player = Program.m_PlayerManager.GetPrimaryPlayer();
			player.m_GamepadState = GamePad.GetState(m_App.m_PlayerOnePadId);
			if (!ItemAvailable(m_SubMenuState))
			{
				m_SubMenuState = App.TEXTID.NEW;
			}
			if (!m_App.Fading())
			{
				HandleInput(player);
			}
			player.m_OldGamepadState = player.m_GamepadState;
		}

		private void HandleInput(Player player)
		{
			if (m_bAreYouSure)
			{
				if (player.Debounce(Buttons.A))
				{
					Program.m_SoundManager.Play((int)SoundManager.SFX.MenuSelectSound);
					StartNewGame();
				}
				else if (player.Debounce(Buttons.B))
				{
					m_bAreYouSure = false;
					Program.m_SoundManager.Play((int)SoundManager.SFX.MenuBackSound);
				}
				return;
			}

			if (player.Debounce(Buttons.A))
			{
				OnSelectPressed();
				return;
			}

			float UDMotion = Motion(player.m_GamepadState.ThumbSticks.Left.Y, player.m_GamepadState.DPad.Up, player.m_GamepadState.DPad.Down);
			if (m_MenuMoveTime < m_App.m_GameTime.TotalGameTime.TotalMilliseconds)
			{
				App.TEXTID t = m_SubMenuState;
				if (UDMotion < -0.9f)
				{
					do { t++; } while (t <= App.TEXTID.EXIT_GAME && !ItemAvailable(t));
					if (t <= App.TEXTID.EXIT_GAME)
					{
						m_SubMenuState = t;
						m_MenuMoveTime = (float)m_App.m_GameTime.TotalGameTime.TotalMilliseconds + 250;
						Program.m_SoundManager.Play((int)SoundManager.SFX.MenuDownSound);
					}
				}
				if (UDMotion > 0.9f)
				{
					do { t--; } while (t >= App.TEXTID.CONTINUE && !ItemAvailable(t));
					if (t >= App.TEXTID.CONTINUE)
					{
						m_SubMenuState = t;
						m_MenuMoveTime = (float)m_App.m_GameTime.TotalGameTime.TotalMilliseconds + 250;
						Program.m_SoundManager.Play((int)SoundManager.SFX.MenuUpSound);
					}
				}
			}
		}

		private void OnSelectPressed()
		{
			Program.m_SoundManager.Play((int)SoundManager.SFX.MenuSelectSound);
			switch (m_SubMenuState)
			{
				case App.TEXTID.CONTINUE:
					// Progress comes from the save; lives and medals start afresh, as after a game over.
					m_App.m_Lives = 5;
					m_App.m_Medals = 0;
					ChangeState(App.STATE.MAP);
					break;
				case App.TEXTID.NEW:
					if (m_App.m_bSaveExists)
						m_bAreYouSure = true;
					else
						StartNewGame();
					break;
				case App.TEXTID.OPTIONS:
					ChangeState(App.STATE.OPTIONS);
					break;
				case App.TEXTID.BUY:
					// The same purchase path as the buy screen.
					if (m_App.CanPurchaseContent(m_App.m_PlayerOnePadId))
						Guide.ShowMarketplace(m_App.m_PlayerOnePadId);
					else if (Gamer.SignedInGamers[m_App.m_PlayerOnePadId] != null)
						m_App.m_PermissionTime = (float)m_App.m_GameTime.TotalGameTime.TotalMilliseconds + 10000;
					else
						Guide.ShowSignIn(1, true);
					break;
				case App.TEXTID.EXIT_GAME:
					m_App.m_bFadeMusic = true;
					ChangeState(App.STATE.EXITING);
					break;
			}
		}

		/// <summary>
		/// A fresh game: level 1, only level 1 open, 5 lives, no medals, no scores. The save is
		/// overwritten with it.
		/// </summary>
		private void StartNewGame()
		{
			m_bAreYouSure = false;
			m_App.m_Level = 1;
			m_App.m_LevelReached = 1;
			Array.Clear(m_App.m_LevelsVisited, 0, m_App.m_LevelsVisited.Length);
			m_App.m_Lives = 5;
			m_App.m_Medals = 0;
			for (int i = 0; i < 4; i++)
			{
				Program.m_PlayerManager.m_Player[i].m_Score = 0;
				Program.m_PlayerManager.m_Player[i].m_LevelScore = 0;
			}
			Program.m_LoadSaveManager.SaveGame();
			ChangeState(App.STATE.MAP);
		}

		private void ChangeState(App.STATE state)
		{
			m_App.m_NextState = state;
			m_App.StartFade(false);
		}

		public void Draw()
		{
			SpriteBatch sb = m_App.m_SpriteBatch;
			Text text = m_App.m_MenuText;
			m_App.GraphicsDevice.Clear(Color.Black);
			sb.Begin();
			sb.Draw(m_App.m_MenuBackground, Vector2.Zero, Color.White);

			if (m_bAreYouSure)
			{
				text.mColor = HIGHLIGHT_COL;
				text.Position = App.PAUSED_ARE_YOU_SURE;
				text.mText = m_App.GetText(App.TEXTID.NEWGAME_ARE_YOU_SURE);
				text.Draw(sb);
				DrawFooter(App.TEXTID.OK, App.TEXTID.CANCEL);
			}
			else
			{
				text.mColor = TITLE_COL;
				text.Position = MENU_TOP - MENU_TOP_OFFSET;
				text.mText = m_App.GetText(App.TEXTID.MAINMENU_TITLE);
				text.Draw(sb);

				for (App.TEXTID t = App.TEXTID.CONTINUE; t <= App.TEXTID.EXIT_GAME; t++)
				{
					if (ItemAvailable(t))
					{
						text.mColor = (t == m_SubMenuState) ? HIGHLIGHT_COL : LOWLIGHT_COL;
						text.Position = ItemPosition(t);
						text.mText = m_App.GetText(t);
						text.Draw(sb);
					}
				}
				m_App.DrawMenuPlane(ItemPosition(m_SubMenuState));
				DrawFooter(App.TEXTID.SELECT);
			}

			DrawSaveStatus(false);
			// The HUD carries the "no permissions to buy" notice of Unlock Full Game.
			m_App.DrawHud();
			sb.End();
		}

		/// <summary>
		/// The button hints at the bottom left, one under the other, as in the pause menu. Inside an
		/// open batch.
		/// </summary>
		public void DrawFooter(params App.TEXTID[] ids)
		{
			Vector2 p = FOOTER_POS;
			m_App.m_GameText.mColor = Color.White;
			foreach (App.TEXTID id in ids)
			{
				m_App.m_GameText.mText = m_App.GetText(id);
				m_App.m_GameText.Position = p;
				m_App.m_GameText.Draw(m_App.m_SpriteBatch);
				p.Y += 80.0f;
			}
		}

		/// <summary>
		/// "Saving" while a save is under way (never in trial mode, where nothing is saved), or the
		/// error of the last save. Inside an open batch.
		/// </summary>
		public void DrawSaveStatus(bool bSaving)
		{
			Text text = m_App.m_MenuText;
			text.mColor = Color.Yellow;
			text.Position = SAVE_STATUS_POS;
			if (m_App.m_SaveErrorNoSpace)
				text.mText = m_App.GetText(App.TEXTID.SAVE_ERROR_NO_SPACE);
			else if (m_App.m_SaveError)
				text.mText = m_App.GetText(App.TEXTID.SAVE_ERROR);
			else if (bSaving && !Guide.IsTrialMode)
				text.mText = m_App.GetText(App.TEXTID.SAVING);
			else
				return;
			text.Draw(m_App.m_SpriteBatch);
		}
	}
}
