namespace AppNamespace
{
	/// <summary>
	/// The bits of EmitterDef.m_Flags. A value that holds one of the bits 2, 64, 128, 512 or 4096 is
	/// written as a plain number (10, 528u, 1552u...): those bits have no name, and ParticleManager
	/// gives them no meaning.
	/// </summary>
	public enum ParticleFlag
	{
		RANDOM_VELOCITY = 1,		// a particle leaves in any direction, at up to m_VelocityVar
		TRACK_MODEL = 4,			// the emitter keeps emitting until ClrInfinite or Delete
		TEXT = 8,					// a particle is m_String drawn with m_Font
		SCREEN = 16,				// positions are on the screen, else in the 2D camera's world
		RANDOM_ROTATION = 32,		// a particle starts at a random angle
		RANDOM_OFFSET_RADIUS = 256,	// a particle starts anywhere within m_Offset's length of the emitter
		RANDOM_SCALE = 1024,		// a particle's size is m_fScale times 0.5 to 1.5
		RANDOM_RADIUS = 2048,		// a particle starts anywhere within a scaled half frame of the emitter
	}
}
