using Microsoft.Xna.Framework.Audio;

namespace AppNamespace
{
	/// <summary>
	/// One sound slot of SoundManager: up to m_Instance.Length copies of its effect can play at
	/// once. When all are busy, they are started again in turn.
	/// </summary>
	public struct Sound
	{
		// Other names the heli boss code uses for SoundManager.SFX slots.
		public const int THELI = (int)SoundManager.SFX.HeliSound;
		public const int BOSSB = (int)SoundManager.SFX.FlybySound;
		public const int WEEVILW = (int)SoundManager.SFX.LaserSound;
		public const int TANKER = (int)SoundManager.SFX.TankSound;
		public const int BOOM = (int)SoundManager.SFX.ExplodeSound;
		public const int BIGBANG = (int)SoundManager.SFX.LargeExplosionSound;
		public const int POLYS = (int)SoundManager.SFX.BulletSound;

		public SoundEffectInstance[] m_Instance;
		private int m_Next;

		public void Add(SoundEffect s)
		{
			for (int i = 0; i < m_Instance.Length; ++i)
			{
				m_Instance[i] = s.CreateInstance();
			}
		}

		public SoundEffectInstance Play()
		{
			return Start(false);
		}

		public SoundEffectInstance PlayLooped()
		{
			return Start(true);
		}

		private SoundEffectInstance Start(bool looped)
		{
			if (m_Instance[0] == null)
			{
				return null;
			}

			int id = m_Next;
			for (int i = 0; i < m_Instance.Length; ++i)
			{
				if (m_Instance[i].State == SoundState.Stopped)
				{
					id = i;
					break;
				}
			}
			m_Next = (id + 1) % m_Instance.Length;

			SoundEffectInstance instance = m_Instance[id];
			instance.Stop();
			instance.IsLooped = looped;
			instance.Play();
			return instance;
		}
	}
}
