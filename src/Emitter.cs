/*
 * Runs one particle effect. Start copies an EmitterDef and sizes the particle array. Update moves
 * the emitter, emits new particles on a clock, then ages, moves and kills the live ones. Render
 * draws them into a sprite batch the caller has already begun. Dead entries are reused by their
 * alive flag, so the array keeps the size Start gave it, and the slot frees itself by setting m_Id
 * to -1.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AppNamespace
{
	/// <summary>
	/// One slot of the ParticleManager: the EmitterDef it runs and its particles. m_Id is the slot's
	/// index while it runs and -1 when it is free. It emits m_NumParticles particles, one each m_fRate
	/// ms, and frees itself when the last one dies; with TRACK_MODEL it goes on emitting until
	/// ClrInfinite.
	/// </summary>
	public class Emitter
	{
		public struct Particle
		{
			public bool m_bAlive;
			public float m_fAge;
			public Vector2 m_Position;
			public Vector2 m_Velocity;
			public float m_fRotation;
			public float m_fScale;
		}

		public int m_Id = -1;
		public EmitterDef m_Def;

		public Particle[] m_Particle;
		bool m_bInfinite;
		/// <summary>
		/// Counts particles started, not live ones. ClrInfinite sets it to the array length, so
		/// nothing more is emitted.
		/// </summary>
		int m_NumEmitted;
		float m_fTime;
		/// <summary>
		/// Time in ms, on the same clock as m_fTime, when the next particle is due. It is stepped
		/// by m_fRate, so a long frame catches up on missed emissions.
		/// </summary>
		float m_fNextEmit;
		Vector2 m_Position;
		Vector2 m_Velocity;

		/// <summary>
		/// A random vector within +-range on each axis.
		/// </summary>
		public static Vector2 RandXY(Vector2 range)
		{
			return new Vector2(Rand(range.X), Rand(range.Y));
		}

		static float Rand(float range)
		{
			return ((float)Program.m_App.m_Rand.NextDouble() * 2.0f - 1.0f) * range;
		}

		/// <summary>
		/// A random vector in the ellipse of these radii.
		/// </summary>
		static Vector2 RandRadius(Vector2 radius)
		{
			double angle = Program.m_App.m_Rand.NextDouble() * Math.PI * 2.0;
			float dist = (float)Program.m_App.m_Rand.NextDouble();
			// The distance is uniform rather than its square, so points lie denser toward the
			// centre.
			return new Vector2((float)Math.Cos(angle) * radius.X, (float)Math.Sin(angle) * radius.Y) * dist;
		}

		bool Has(ParticleFlag flag)
		{
			return (m_Def.m_Flags & (uint)flag) != 0;
		}

		public void Start(int id, EmitterDef def)
		{
			m_Id = id;
			m_Def = def;
			m_Particle = new Particle[def.m_NumParticles];
			m_bInfinite = Has(ParticleFlag.TRACK_MODEL);
			m_NumEmitted = 0;
			m_fTime = 0;
			m_fNextEmit = 0;
			m_Position = def.m_Position;
			m_Velocity = def.m_EmitterVelocity;
		}

		public void ClrInfinite()
		{
			m_bInfinite = false;
			m_NumEmitted = m_Particle.Length;
		}

		public void Update(float frameTime)
		{
			m_fTime += frameTime;
			m_Velocity += m_Def.m_EmitterAcceleration;
			m_Position += m_Velocity;

			// With m_fRate 0 every particle is emitted in the first frame. With rate 60, a first
			// frame of 120 ms emits three, at 0, 60 and 120.
			while (m_fNextEmit <= m_fTime && (m_bInfinite || m_NumEmitted < m_Particle.Length))
			{
				int i = Array.FindIndex(m_Particle, p => !p.m_bAlive);
				if (i == -1)
				{
					// When no slot is free, the clock is pinned to now. The backlog is dropped
					// rather than burst out once particles die.
					m_fNextEmit = m_fTime;
					break;
				}
				Emit(ref m_Particle[i]);
				m_NumEmitted++;
				m_fNextEmit += m_Def.m_fRate;
			}

			bool bAlive = false;
			for (int i = 0; i < m_Particle.Length; i++)
			{
				if (!m_Particle[i].m_bAlive)
					continue;

				m_Particle[i].m_fAge += frameTime;
				if (m_Particle[i].m_fAge >= m_Def.m_fLife)
				{
					m_Particle[i].m_bAlive = false;
					continue;
				}
				// Friction multiplies each axis after acceleration is added, so (1,1) keeps the
				// speed and (0.9,0.9) loses a tenth each frame.
				m_Particle[i].m_Velocity = (m_Particle[i].m_Velocity + m_Def.m_Acceleration) * m_Def.m_Friction;
				m_Particle[i].m_Position += m_Particle[i].m_Velocity;
				m_Particle[i].m_fRotation += m_Def.m_fRotation;
				bAlive = true;
			}

			// A particle killed this frame no longer counts, so the slot frees in the same frame
			// its last particle dies.
			if (!bAlive && !m_bInfinite && m_NumEmitted >= m_Particle.Length)
			{
				m_Id = -1;
			}
		}

		void Emit(ref Particle p)
		{
			Vector2 pos = m_Position;
			if (m_Def.m_Track != null)
			{
				// A tracked particle starts from the actor's screen position, so the emitter's own
				// moved position is not used.
				pos = new Vector2(m_Def.m_Track.m_ScreenPos.X, m_Def.m_Track.m_ScreenPos.Y);
			}

			p.m_bAlive = true;
			p.m_fAge = 0;
			p.m_fScale = m_Def.m_fScale;
			if (Has(ParticleFlag.RANDOM_SCALE))
				p.m_fScale *= 0.5f + (float)Program.m_App.m_Rand.NextDouble();

			if (Has(ParticleFlag.RANDOM_OFFSET_RADIUS))
				pos += RandRadius(new Vector2(m_Def.m_Offset.Length()));
			else
				pos += m_Def.m_Offset;

			if (Has(ParticleFlag.RANDOM_RADIUS))
				pos += RandRadius(new Vector2(m_Def.m_Origin.Y * p.m_fScale));
			p.m_Position = pos;

			if (Has(ParticleFlag.RANDOM_VELOCITY))
				p.m_Velocity = m_Def.m_Velocity + RandRadius(m_Def.m_VelocityVar);
			else
				p.m_Velocity = m_Def.m_Velocity + RandXY(m_Def.m_VelocityVar);

			p.m_fRotation = 0;
			if (Has(ParticleFlag.RANDOM_ROTATION))
				p.m_fRotation = (float)(Program.m_App.m_Rand.NextDouble() * Math.PI * 2.0);
		}

		/// <summary>
		/// Draws the particles into the open sprite batch, fading each over its life: a frame of
		/// m_Image, the string with TEXT, else a spark along its velocity.
		/// </summary>
		public void Render(SpriteBatch batch, Texture2D spark)
		{
			for (int i = 0; i < m_Particle.Length; i++)
			{
				Particle p = m_Particle[i];
				if (!p.m_bAlive)
					continue;

				// Alpha falls linearly over the particle's life. Colour alpha 255 at age 250 of
				// 1000 ms gives 0.75, which also scales RGB.
				float alpha = (m_Def.m_Colour.A / 255.0f) * (1.0f - p.m_fAge / m_Def.m_fLife);
				Color colour = new Color(m_Def.m_Colour.R, m_Def.m_Colour.G, m_Def.m_Colour.B) * alpha;
				Vector2 pos = p.m_Position;
				if (!Has(ParticleFlag.SCREEN))
					pos -= Program.m_CameraManager.m_Position;

				if (Has(ParticleFlag.TEXT))
				{
					Vector2 size = m_Def.m_Font.mFont.MeasureString(m_Def.m_String);
					batch.DrawString(m_Def.m_Font.mFont, m_Def.m_String, pos, colour, p.m_fRotation, size * 0.5f, p.m_fScale, SpriteEffects.None, 0);
				}
				else if (m_Def.m_Image != null)
				{
					Rectangle? source = null;
					if (m_Def.m_NumFrames > 1)
					{
						int size = m_Def.m_Image.Height;
						// Age in ms is turned into seconds. At 100 ms with 0.0333 s frames this
						// gives frame 3, and it is held on the last frame once the strip ends.
						int frame = Math.Min((int)(p.m_fAge * 0.001f / m_Def.m_fFrameRate), m_Def.m_NumFrames - 1);
						source = new Rectangle(frame * size, 0, size, size);
					}
					batch.Draw(m_Def.m_Image, pos, source, colour, p.m_fRotation, m_Def.m_Origin, p.m_fScale, SpriteEffects.None, 0);
				}
				else
				{
					float angle = (float)Math.Atan2(p.m_Velocity.Y, p.m_Velocity.X);
					// The spark stretches along its velocity. Speed 4 gives a streak 8 long and 2
					// wide before scaling, and it is never shorter than 2.
					Vector2 size = new Vector2(Math.Max(p.m_Velocity.Length() * 2.0f, 2.0f), 2.0f) * p.m_fScale;
					batch.Draw(spark, pos, null, colour, angle, new Vector2(0.5f, 0.5f), size, SpriteEffects.None, 0);
				}
			}
		}
	}
}
