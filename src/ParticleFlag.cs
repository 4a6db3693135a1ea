namespace AppNamespace
{
	/// <summary>
	/// The bits of EmitterDef.m_Flags. Many callers set them as plain numbers (4u, 24u, 528u...); the
	/// values are read from emitters written both ways: CreateSparks (1) and the second emitter of
	/// CreateWeakpointEmitter (RANDOM_VELOCITY); CreateSmokeTrail (4) and CreateExhaustSmoke
	/// (TRACK_MODEL); the words of CreateTextEmitter (10) and CreateTankFireEmitter (8); the BOOM words
	/// (24) and CreateBlimpFireEmitter (SCREEN + TEXT); CreateMagnetiseEmitter (288) and
	/// CreateGeneratorEmitter (TRACK_MODEL + RANDOM_OFFSET_RADIUS + RANDOM_ROTATION); the smoke and
	/// KaBoom of CreateBombExplosion (3632, 1552) and of CreateGeneratorExplosion. The bits 2, 64, 128,
	/// 512 and 4096 turn up only as numbers, with no name; ParticleManager gives them no meaning.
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
