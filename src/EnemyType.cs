namespace AppNamespace
{
	/// <summary>
	/// The hit boxes EnemyManager names that have no object in this game: values past
	/// Trigger.OBJ.END, so no real type matches them.
	/// </summary>
	public enum EnemyType
	{
		Trigger_Bridge = Trigger.OBJ.END + 30,
		Trigger_SPF = Trigger.OBJ.END + 31,
		Trigger_Boss1_End = Trigger.OBJ.END + 32,
		Trigger_Boss2_End = Trigger.OBJ.END + 33,
		Trigger_Boss3_End = Trigger.OBJ.END + 34
	}
}
