namespace AppNamespace
{
	/// <summary>
	/// Other names the bullet code uses for SoundManager.SFX slots.
	/// </summary>
	public class Audio
	{
		public static class SoundGlobalId
		{
			public const int CANNON_FIRE = (int)SoundManager.SFX.BulletSound;
			public const int TING = (int)SoundManager.SFX.Ting1Sound;
			public const int KATING = (int)SoundManager.SFX.KiTingSound;
			public const int REFLECT_1 = (int)SoundManager.SFX.Clang1Sound;
			public const int REFLECT_2 = (int)SoundManager.SFX.Clang2Sound;
		}
	}
}
