namespace AppNamespace
{
	/// <summary>
	/// Enemy squads. A group counts its live members; it stays all destroyed until a member leaves
	/// the screen alive, and a group that loses its last member while all destroyed drops a medal
	/// (Enemy.SetDying). A group with no members is free.
	/// </summary>
	class GroupManager
	{
		public const int MAX_GROUPS = 256;
		public Group[] m_Group = new Group[MAX_GROUPS];

		/// <summary>
		/// Returns a free group, started as all destroyed, or -1 when none is free.
		/// </summary>
		public int FindFree()
		{
			for (int i = 0; i < MAX_GROUPS; i++)
			{
				if (m_Group[i].m_RefCount == 0)
				{
					m_Group[i].m_AllDestroyed = true;
					return i;
				}
			}
			return -1;
		}

		public void Add(int group)
		{
			m_Group[group].m_RefCount++;
		}

		public void Remove(int group)
		{
			m_Group[group].m_RefCount--;
		}

		public int RefCount(int group)
		{
			return m_Group[group].m_RefCount;
		}

		public bool AllDestroyed(int group)
		{
			return m_Group[group].m_AllDestroyed;
		}

		public void SetAllDestroyed(int group, bool allDestroyed)
		{
			m_Group[group].m_AllDestroyed = allDestroyed;
		}
	}
}
