using System;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace AppNamespace
{
	/// <summary>
	/// What LoadSaveManager writes to gamesave.xml with XmlSerializer: the progress (level, level
	/// reached, levels visited) and the options.
	/// </summary>
	public class SaveGame
	{
		public int m_Level;
		public int m_LevelReached;
		public int[] m_LevelsVisited;
		public int m_MusicVol;
		public int m_SFXVol;
		public bool m_bVibration;
		public bool m_bSpeech;
		public int m_Difficulty;

		/// <summary>
		/// Copies the progress and options in, before the save is written.
		/// </summary>
		public void Update()
		{
			App app = Program.m_App;
			m_Level = app.m_Level;
			m_LevelReached = app.m_LevelReached;
			m_LevelsVisited = (int[])app.m_LevelsVisited.Clone();
			m_MusicVol = app.m_Options.m_MusicVol;
			m_SFXVol = app.m_Options.m_SFXVol;
			m_bVibration = app.m_Options.m_bVibration;
			m_bSpeech = Program.m_SpeechManager.m_DoSpeech;
			m_Difficulty = app.m_Options.m_Difficulty;
			app.m_bSaveExists = true;
		}

		/// <summary>
		/// Puts the loaded progress and options back, and applies the volumes.
		/// </summary>
		public void Restore()
		{
			App app = Program.m_App;
			app.m_Level = m_Level;
			app.m_LevelReached = m_LevelReached;
			m_LevelsVisited.CopyTo(app.m_LevelsVisited, 0);
			app.m_Options.m_MusicVol = m_MusicVol;
			app.m_Options.m_SFXVol = m_SFXVol;
			app.m_Options.m_bVibration = m_bVibration;
			Program.m_SpeechManager.m_DoSpeech = m_bSpeech;
			app.m_Options.m_Difficulty = m_Difficulty;
			MediaPlayer.Volume = (m_MusicVol / 100.0f);
			SoundEffect.MasterVolume = (m_SFXVol / 100.0f);
		}
	}
}
