namespace AppNamespace
{
	/// <summary>
	/// Other names the enemy code uses for SoundManager.SFX slots.
	/// </summary>
	public class CSoundManager2D
	{
		public enum SOUND
		{
			ENEMY_BULLET = SoundManager.SFX.BulletSound,
			EXPLODE1 = SoundManager.SFX.ExplodeSound,
			EXPLODE2 = SoundManager.SFX.GroundExplodeSound,
			ZAP = SoundManager.SFX.LaserSound,
			ICE_CREAM = SoundManager.SFX.IceCreamSound
		}
	}
}
