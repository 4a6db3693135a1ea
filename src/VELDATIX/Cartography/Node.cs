namespace VELDATIX.Cartography
{
	/// <summary>
	/// A node of a graph searched by an informed search, as assessed by a Heuristic.
	/// Nothing in the game builds a graph yet, so a node holds nothing more.
	/// </summary>
	public class Node
	{
	}
}
