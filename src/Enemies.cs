namespace AppNamespace
{
	/// <summary>
	/// The types that enemies release themselves, by the Trigger.OBJ type they are.
	/// </summary>
	public class Enemies
	{
		public enum ID
		{
			SAM = Trigger.OBJ.JEEP_MISSILE,
			SEADRONE = Trigger.OBJ.BASE_MISSILE
		}
	}
}
