namespace AppNamespace
{
	/// <summary>
	/// The first status every enemy gets in Create, before its Start method.
	/// </summary>
	public enum EnemyStatus
	{
		Normal = 0
	}
}
