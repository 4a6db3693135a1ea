using Microsoft.Xna.Framework.Audio;

namespace AppNamespace
{
	/// <summary>
	/// One sound slot of SoundManager: up to m_Instance.Length copies of its effect can play at
	/// once. When all are busy, they are started again in turn.
	/// </summary>
	public struct Sound
	{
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
