namespace AppNamespace
{
	/// <summary>
	/// Other names the pickup code uses for SoundManager.SFX slots.
	/// </summary>
	public class CSoundManager
	{
		public enum SFX
		{
			PLUCK_SPARKLE0 = SoundManager.SFX.HammerPickupSound,
			COIN_BLEEP0 = SoundManager.SFX.PickupPointsSound,
			EXPLODE_SCORE0 = SoundManager.SFX.MedalSound,
			TRRING0 = SoundManager.SFX.PinballBellSound1,
			TRRING1 = SoundManager.SFX.PinballBellSound2,
			PINBALL0 = SoundManager.SFX.PinballOnSound1,
			PINBALL1 = SoundManager.SFX.PinballOnSound2
		}
	}
}
