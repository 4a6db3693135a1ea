using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AppNamespace
{
	/// <summary>
	/// Fixed pool of emitters: every smoke trail, explosion, spark and floating word. An emitter's id
	/// is its slot, free again when its m_Id is -1.
	/// </summary>
	public class ParticleManager
	{
		public const int MAX_EMITTERS = 256;

		public Emitter[] m_Emitter;

		// A white pixel, stretched into the sparks of emitters that have no image.
		private Texture2D m_SparkTexture;

		public ParticleManager()
		{
			m_Emitter = new Emitter[MAX_EMITTERS];

			for (int i = 0; i < MAX_EMITTERS; i++)
			{
				m_Emitter[i] = new Emitter();
			}
		}

		/// <summary>
		/// Starts an emitter in the first free slot and returns its id, or -1 when all are busy.
		/// </summary>
		public int Create(EmitterDef def)
		{
			for (int i = 0; i < MAX_EMITTERS; i++)
			{
				if (m_Emitter[i].m_Id == -1)
				{
					m_Emitter[i].Start(i, def);
					return i;
				}
			}
			return -1;
		}

		public void Update()
		{
			for (int i = 0; i < MAX_EMITTERS; i++)
			{
				if (m_Emitter[i].m_Id != -1)
				{
					m_Emitter[i].Update(Program.m_App.m_FrameLength);
				}
			}
		}

		/// <summary>
		/// Draws every emitter into App's sprite batch, which the caller has begun.
		/// </summary>
		public void Render()
		{
			if (m_SparkTexture == null)
			{
				m_SparkTexture = new Texture2D(Program.m_App.GraphicsDevice, 1, 1);
				m_SparkTexture.SetData(new Color[] { Color.White });
			}

			for (int i = 0; i < MAX_EMITTERS; i++)
			{
				if (m_Emitter[i].m_Id != -1)
				{
					m_Emitter[i].Render(Program.m_App.m_SpriteBatch, m_SparkTexture);
				}
			}
		}

		/// <summary>
		/// Stops an emitter at once, its particles with it.
		/// </summary>
		public void Delete(int id)
		{
			m_Emitter[id].m_Id = -1;
		}

		public void DeleteAll()
		{
			for (int i = 0; i < MAX_EMITTERS; i++)
			{
				m_Emitter[i].m_Id = -1;
			}
		}

		/// <summary>
		/// Lets a looping emitter end: it emits no more and frees itself when its last particle dies.
		/// </summary>
		public void ClrInfinite(int id)
		{
			m_Emitter[id].ClrInfinite();
		}
	}
}
