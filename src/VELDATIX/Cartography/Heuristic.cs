namespace VELDATIX.Cartography
{
	/// <summary>
	/// Provides a delegate type to define a delegate used to calculate the assesment of 
	/// a node being iterated over in an informed search.
	/// 
	/// The heuristics suggested for use are scaled to always return a positive value in the range 1.0 to 0.0.
	/// The perfect heuristic returns 1.0.
	/// A node returning 0.0 is effectively removed from consideration in an informed search.
	/// This enables a search function to bias any node connections (edges i.e. weight > 0)
	/// that do not point in the general direction of the target node.
	/// </summary>
	/// <param name="NodeToEvaluate">A node to be assessed for its suitability as part of the traversal to a target node.
	/// Typically it would be an adjacent node to the current node in the current traversal.</param>
	/// <param name="TargetNode">The final target node of the search.</param>
	/// <returns>A positive real value in decreasing order of suitability in the range 1.0 f to 0. 0 f</returns>
	public delegate float Heuristic(Node NodeToEvaluate, Node TargetNode);
}
