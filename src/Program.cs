using System;

namespace AppNamespace
{
	/// <summary>
	/// The start of the program: holds the game and its managers, which the rest of the code reads
	/// through Program.m_*.
	/// </summary>
	static class Program
	{
		public static App m_App;
		public static PlayerManager m_PlayerManager;
		public static EnemyManager m_EnemyManager;
		public static SoundManager m_SoundManager;
		public static ParticleManager m_ParticleManager;
		public static SpeechManager m_SpeechManager;
		public static CameraManager3D m_CameraManager3D;
		public static BulletManager m_BulletManager;
		public static GroupManager m_GroupManager;
		public static CameraManager m_CameraManager;
		public static TriggerManager m_TriggerManager;
		public static DebugManager m_DebugManager;
		public static PathManager m_PathManager;
		public static LoadSaveManager m_LoadSaveManager;

		/// <summary>
		/// Creates the game and every manager before Run, so that LoadContent, PostLoadContent and
		/// Init find them.
		/// </summary>
		public static void Create()
		{
			m_App = new App();
			m_PlayerManager = new PlayerManager();
			m_EnemyManager = new EnemyManager();
			m_SoundManager = new SoundManager();
			m_ParticleManager = new ParticleManager();
			m_SpeechManager = new SpeechManager();
			m_CameraManager3D = new CameraManager3D();
			m_BulletManager = new BulletManager();
			m_GroupManager = new GroupManager();
			m_CameraManager = new CameraManager();
			m_TriggerManager = new TriggerManager();
			m_DebugManager = new DebugManager();
			m_PathManager = new PathManager();
			m_LoadSaveManager = new LoadSaveManager();
			m_App.Components.Add(new VirtualGamePad(m_App));
		}

		[STAThread]
		static void Main(string[] args)
		{
			Create();
			using (m_App)
			{
				m_App.Run();
			}
		}
	}
}
