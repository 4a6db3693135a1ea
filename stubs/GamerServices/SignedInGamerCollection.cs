// Stand-in for Xbox Live profiles (Microsoft.Xna.Framework.GamerServices): nobody is signed in on
// any pad, so every entry is null.
namespace Microsoft.Xna.Framework.GamerServices
{
	public class SignedInGamerCollection
	{
		public SignedInGamer this[PlayerIndex index]
		{
			get { return null; }
		}
	}
}
