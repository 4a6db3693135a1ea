// Stand-in for the Xbox Live services component (Microsoft.Xna.Framework.GamerServices): there
// are no services to run here, so it only takes its place among the game's components.
namespace Microsoft.Xna.Framework.GamerServices
{
	public class GamerServicesComponent : GameComponent
	{
		public GamerServicesComponent(Game game)
			: base(game)
		{
		}
	}
}
