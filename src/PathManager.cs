namespace AppNamespace
{
	/// <summary>
	/// The paths that triggers link to through m_LinkPrimId and m_LinkNodeId. No present code
	/// creates a path, so a level change has nothing to delete.
	/// </summary>
	class PathManager
	{
		public void DeleteAll()
		{
		}
	}
}
