// Stand-in for Xbox Live presence (Microsoft.Xna.Framework.GamerServices): the modes the game sets.
namespace Microsoft.Xna.Framework.GamerServices
{
	public enum GamerPresenceMode
	{
		AtMenu,
		Level,
	}
}
