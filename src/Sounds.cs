namespace AppNamespace
{
	/// <summary>
	/// Other names the enemy code uses for SoundManager.SFX slots.
	/// </summary>
	public static class Sounds
	{
		public const int GRAB = (int)SoundManager.SFX.MudSound;
		public const int LEVEL1BOSS_END = (int)SoundManager.SFX.ExplodeSound;
		public const int EXPLOSIONBIG = (int)SoundManager.SFX.LargeExplosionSound;
		public const int NCESAMSWHOOSH = (int)SoundManager.SFX.MissileLaunchSound;
		public const int BOMBIN = (int)SoundManager.SFX.PickupBombSound;
		public const int CHOMP = (int)SoundManager.SFX.Clang1Sound;
		public const int RINGENERGYGO = (int)SoundManager.SFX.PickupPointsSound;
		public const int EXPLOSIONONOFF = (int)SoundManager.SFX.GroundExplodeSound;

		public enum ID
		{
			FIRING = SoundManager.SFX.MissileLaunchSound,
			MACHINE_GUN = SoundManager.SFX.BulletSound,
			PLANE_KILL = SoundManager.SFX.ExplodeSound
		}
	}
}
