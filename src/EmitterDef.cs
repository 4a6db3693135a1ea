using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AppNamespace
{
	/// <summary>
	/// What ParticleManager.Create builds an emitter from. Callers declare it without new and set
	/// every field, so it holds these fields and no others. Positions are in screen pixels,
	/// velocities and accelerations per frame, times in ms.
	/// </summary>
	public struct EmitterDef
	{
		public Vector2 m_Position;				// where the emitter starts, unless m_Track is set
		public Vector2 m_Offset;				// added to the emitter's position
		public Vector2 m_Velocity;				// a particle's start velocity...
		public Vector2 m_VelocityVar;			// ...give or take up to this
		public Vector2 m_Acceleration;			// added to a particle's velocity each frame
		public Vector2 m_Friction;				// multiplies a particle's velocity each frame
		public Vector2 m_EmitterVelocity;		// moves the emitter each frame
		public Vector2 m_EmitterAcceleration;	// added to m_EmitterVelocity each frame
		public Vector2 m_Origin;				// the point of a frame drawn at the particle's position
		public Color m_Colour;
		public uint m_Flags;					// ParticleFlag bits
		public Texture2D m_Image;				// a horizontal strip of square frames; null for sparks
		public int m_NumFrames;
		public float m_fFrameRate;				// seconds a frame shows
		public Text m_Font;						// with m_String, drawn when m_Flags has TEXT
		public string m_String;
		public Actor m_Track;					// the emitter stays on this actor's screen position
		public int m_NumParticles;
		public float m_fLife;					// ms a particle lives
		public float m_fRate;					// ms between particles, 0 for all at once
		public float m_fRotation;				// radians a particle turns each frame
		public float m_fScale;
	}
}
