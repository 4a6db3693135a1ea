/*
 * Edits music and effect volume, speech, difficulty and vibration from the primary player's pad,
 * applying the volumes to MediaPlayer and SoundEffect as they change so they are heard at once.
 * Start records every value in the *Copy fields. B writes those back and reapplies the volumes,
 * while A keeps the edits and saves, and both fade to MAINMENU. Update handles input only when no
 * fade is running, and always stores the pad state as the previous one. Draw lists the rows from
 * MUSIC_VOL to VIBRATION with their values and puts the menu plane on the selected row.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AppNamespace
{
	/// <summary>
	/// The options and the main menu's options screen (OPTIONS): music and SFX volume, speech,
	/// difficulty and vibration. A keeps the values and saves, B restores those found on entry.
	/// The in-game options in App edit the same values.
	/// </summary>
	public class Options
	{
		public const int DIFFICULTY_EASY = 1;
		public const int DIFFICULTY_HARDEST = 4;

		public static Vector2 OPTIONS_TOP = new Vector2(420.0f, 320.0f);
		public static Vector2 OPTIONS_OFFSET = new Vector2(0.0f, 60.0f);
		public static Vector2 OPTIONS_TOP_OFFSET = new Vector2(0.0f, 130.0f);

		public int m_MusicVol = 100;
		public int m_SFXVol = 100;
		public bool m_bVibration = true;
		public int m_Difficulty = 2;
		/// <summary>
		/// Game time in milliseconds before left or right may change a value again; starting at 0
		/// lets the first push act at once.
		/// </summary>
		public float m_ValueRepeatTime;

		private App m_App;
		private App.TEXTID m_SubMenuState = App.TEXTID.MUSIC_VOL;
		/// <summary>
		/// The same for moving the cursor up or down, set 250 ms ahead after each move.
		/// </summary>
		private float m_MenuMoveTime;
		private bool m_bSaving;
		private int m_MusicVolCopy;
		private int m_SFXVolCopy;
		private bool m_bVibrationCopy;
		private bool m_bSpeechCopy;
		private int m_DifficultyCopy;

		public Options(App app)
		{
			m_App = app;
		}

		public void Start()
		{
			m_SubMenuState = App.TEXTID.MUSIC_VOL;
			m_bSaving = false;
			m_MusicVolCopy = m_MusicVol;
			m_SFXVolCopy = m_SFXVol;
			m_bVibrationCopy = m_bVibration;
			m_bSpeechCopy = Program.m_SpeechManager.m_DoSpeech;
			m_DifficultyCopy = m_Difficulty;
		}

		public void Stop()
		{
			m_bSaving = false;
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
			// Both repeat times are compared with the total game time, and Start does not reset
			// them.
			float now = (float)m_App.m_GameTime.TotalGameTime.TotalMilliseconds;

			if (player.Debounce(Buttons.A))
			{
				Program.m_SoundManager.Play((int)SoundManager.SFX.MenuSelectSound);
				Program.m_LoadSaveManager.SaveGame();
				m_bSaving = true;
				m_App.m_NextState = App.STATE.MAINMENU;
				m_App.StartFade(false);
				return;
			}
			if (player.Debounce(Buttons.B))
			{
				m_MusicVol = m_MusicVolCopy;
				m_SFXVol = m_SFXVolCopy;
				m_bVibration = m_bVibrationCopy;
				Program.m_SpeechManager.m_DoSpeech = m_bSpeechCopy;
				m_Difficulty = m_DifficultyCopy;
				// The volumes were applied live while adjusting, so restoring the fields alone
				// would leave the edited volume audible; a restored 50 gives MediaPlayer.Volume
				// 0.5.
				MediaPlayer.Volume = (m_MusicVol / 100.0f);
				SoundEffect.MasterVolume = (m_SFXVol / 100.0f);
				Program.m_SoundManager.Play((int)SoundManager.SFX.MenuBackSound);
				m_App.m_NextState = App.STATE.MAINMENU;
				m_App.StartFade(false);
				return;
			}

			GamePadState pad = player.m_GamepadState;
			float UDMotion = FrontEnd.Motion(pad.ThumbSticks.Left.Y, pad.DPad.Up, pad.DPad.Down);
			float LRMotion = FrontEnd.Motion(pad.ThumbSticks.Left.X, pad.DPad.Right, pad.DPad.Left);

			if (m_MenuMoveTime < now)
			{
				// Motion below -0.9 moves to the following TEXTID. The bounds keep the cursor
				// between MUSIC_VOL and VIBRATION, which also bounds the row index used in Draw.
				if (UDMotion < -0.9f && m_SubMenuState < App.TEXTID.VIBRATION)
				{
					m_SubMenuState++;
					m_MenuMoveTime = now + 250;
					Program.m_SoundManager.Play((int)SoundManager.SFX.MenuDownSound);
				}
				if (UDMotion > 0.9f && m_SubMenuState > App.TEXTID.MUSIC_VOL)
				{
					m_SubMenuState--;
					m_MenuMoveTime = now + 250;
					Program.m_SoundManager.Play((int)SoundManager.SFX.MenuUpSound);
				}
			}

			// Volumes step every 40 ms while held; toggles and difficulty every 500 ms.
			if (m_ValueRepeatTime < now && Math.Abs(LRMotion) > 0.9f)
			{
				// SPEECH and VIBRATION flip whichever way is pushed; only the volumes and
				// difficulty use dir.
				int dir = (LRMotion > 0) ? 1 : -1;
				switch (m_SubMenuState)
				{
					case App.TEXTID.MUSIC_VOL:
						m_MusicVol = MathHelper.Clamp(m_MusicVol + dir, 0, 100);
						m_ValueRepeatTime = now + 40;
						MediaPlayer.Volume = (m_MusicVol / 100.0f);
						break;
					case App.TEXTID.SFX_VOL:
						// At 0 or 100 the value stays and no click plays, but the repeat delay
						// still restarts.
						if (m_SFXVol + dir >= 0 && m_SFXVol + dir <= 100)
						{
							m_SFXVol += dir;
							Program.m_SoundManager.Play((int)SoundManager.SFX.MenuDownSound);
						}
						m_ValueRepeatTime = now + 40;
						SoundEffect.MasterVolume = (m_SFXVol / 100.0f);
						break;
					case App.TEXTID.SPEECH:
						Program.m_SpeechManager.m_DoSpeech = !Program.m_SpeechManager.m_DoSpeech;
						m_ValueRepeatTime = now + 500;
						Program.m_SoundManager.Play((int)SoundManager.SFX.MenuDownSound);
						break;
					case App.TEXTID.DIFFICULTY:
						// With difficulty 4, pushing right stays at 4 yet still plays the sound
						// and waits 500 ms.
						m_Difficulty = MathHelper.Clamp(m_Difficulty + dir, DIFFICULTY_EASY, DIFFICULTY_HARDEST);
						m_ValueRepeatTime = now + 500;
						Program.m_SoundManager.Play((int)SoundManager.SFX.MenuUpSound);
						break;
					case App.TEXTID.VIBRATION:
						m_bVibration = !m_bVibration;
						m_ValueRepeatTime = now + 500;
						Program.m_SoundManager.Play((int)SoundManager.SFX.MenuDownSound);
						break;
				}
			}
		}

		public void Draw()
		{
			SpriteBatch sb = m_App.m_SpriteBatch;
			Text text = m_App.m_MenuText;
			FrontEnd frontEnd = m_App.m_FrontEnd;
			m_App.GraphicsDevice.Clear(Color.Black);
			sb.Begin();
			sb.Draw(m_App.m_MenuBackground, Vector2.Zero, Color.White);

			Vector2 p = OPTIONS_TOP;
			text.mColor = frontEnd.TITLE_COL;
			text.Position = p - OPTIONS_TOP_OFFSET;
			text.mText = m_App.GetText(App.TEXTID.OPTIONS_TITLE);
			text.Draw(sb);

			for (App.TEXTID t = App.TEXTID.MUSIC_VOL; t <= App.TEXTID.VIBRATION; t++)
			{
				text.mColor = (t == m_SubMenuState) ? frontEnd.HIGHLIGHT_COL : frontEnd.LOWLIGHT_COL;
				text.Position = p;
				text.mText = m_App.GetText(t) + ValueText(t);
				text.Draw(sb);
				p += OPTIONS_OFFSET;
			}
			// The cursor's offset from MUSIC_VOL picks its row. Two entries down draws the plane
			// at (420, 320 + 2 × 60) = (420, 440), the same place as that row's text.
			m_App.DrawMenuPlane(OPTIONS_TOP + (float)(m_SubMenuState - App.TEXTID.MUSIC_VOL) * OPTIONS_OFFSET);

			frontEnd.DrawFooter(App.TEXTID.OK, App.TEXTID.CANCEL);
			frontEnd.DrawSaveStatus(m_bSaving);
			sb.End();
		}

		/// <summary>
		/// Builds the value shown after each row's label; any TEXTID not listed falls to the
		/// vibration setting.
		/// </summary>
		private string ValueText(App.TEXTID t)
		{
			switch (t)
			{
				case App.TEXTID.MUSIC_VOL:
					return string.Format("{0}", m_MusicVol);
				case App.TEXTID.SFX_VOL:
					return string.Format("{0}", m_SFXVol);
				case App.TEXTID.SPEECH:
					return m_App.GetText(Program.m_SpeechManager.m_DoSpeech ? App.TEXTID.ON : App.TEXTID.OFF);
				case App.TEXTID.DIFFICULTY:
					// EASY, NORMAL, HARD and CRAZY follow each other in TEXTID, as 1 to 4 do.
					return m_App.GetText(App.TEXTID.EASY + (m_Difficulty - DIFFICULTY_EASY));
				default:
					return m_App.GetText(m_bVibration ? App.TEXTID.ON : App.TEXTID.OFF);
			}
		}
	}
}
