// Stand-in for Xbox Live presence (Microsoft.Xna.Framework.GamerServices): keeps what the game
// sets and tells nobody.
namespace Microsoft.Xna.Framework.GamerServices
{
	public class GamerPresence
	{
		public GamerPresenceMode PresenceMode { get; set; }
		public int PresenceValue { get; set; }
	}
}
