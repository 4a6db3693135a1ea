/*
 * Declares task callback delegates and two value structs: one holds a group's reference count and
 * pickup data, the other an enemy's timer, state and original-Y data.
 */
namespace AppNamespace
{
	// types
	public delegate void TaskFinishedDelegate(int taskId);
	public delegate void ThreadTaskDelegate();

	// structs
	public struct Group
	{
		public int m_RefCount;
		public bool m_AllDestroyed;
		public int m_PickupType;
	}

	public struct MagEnemy
	{
		public int m_EnemyId;
		public float m_Timer;
		public int m_State;
		public float m_OrgY;
		public bool m_bInPosition;
		public float m_PitchOffset;
	}
}
