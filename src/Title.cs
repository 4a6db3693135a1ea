using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AppNamespace
{
	/// <summary>
	/// The title screen (TITLE). The pad that presses A or Start becomes player one: it joins
	/// player 0, the save is loaded, and the game fades to the main menu.
	/// </summary>
	public class Title
	{
		private static Vector2 START_POS = new Vector2(0.0f, 560.0f);

		private App m_App;
		private GamePadState[] m_OldPadState = new GamePadState[4];

		public Title(App app)
		{
			m_App = app;
		}

		public void Start()
		{
			// A button already held when the title opens does not count as a press.
			for (int i = 0; i < 4; i++)
			{
				m_OldPadState[i] = GamePad.GetState((PlayerIndex)i);
			}
		}

		public void Update()
		{
			for (int i = 0; i < 4; i++)
			{
				GamePadState state = GamePad.GetState((PlayerIndex)i);
				bool bPressed = (state.Buttons.A == ButtonState.Pressed && m_OldPadState[i].Buttons.A == ButtonState.Released) ||
					(state.Buttons.Start == ButtonState.Pressed && m_OldPadState[i].Buttons.Start == ButtonState.Released);
				m_OldPadState[i] = state;

				if (bPressed && !m_App.Fading() && m_App.m_NextState == App.STATE.NONE)
				{
					// Player 0 joins on the pad that pressed. Its old pad state is this press, so
					// the main menu does not take the same press as a selection.
					Player player = Program.m_PlayerManager.m_Player[0];
					m_App.m_PlayerOnePadId = (PlayerIndex)i;
					player.m_Id = 0;
					player.m_PadId = (PlayerIndex)i;
					player.m_GamepadState = state;
					player.m_OldGamepadState = state;

					Program.m_LoadSaveManager.LoadGame();
					Program.m_SoundManager.Play((int)SoundManager.SFX.MenuSelectSound);
					m_App.m_NextState = App.STATE.MAINMENU;
					m_App.StartFade(false);
				}
			}
		}

		public void Draw()
		{
			m_App.GraphicsDevice.Clear(Color.Black);
			m_App.m_SpriteBatch.Begin();
			m_App.m_SpriteBatch.Draw(m_App.m_TitleBackground, Vector2.Zero, Color.White);

			m_App.m_GameText.mText = m_App.GetText(App.TEXTID.START);
			m_App.m_GameText.mColor = Color.White;
			m_App.m_GameText.Position = START_POS;
			m_App.m_GameText.Center(new Rectangle(0, 0, m_App.GraphicsDevice.Viewport.Width, m_App.GraphicsDevice.Viewport.Height), Text.Alignment.Horizontal);
			m_App.m_GameText.Draw(m_App.m_SpriteBatch);
			m_App.m_SpriteBatch.End();
		}
	}
}
