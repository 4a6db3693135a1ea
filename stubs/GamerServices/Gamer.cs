// Stand-in for Xbox Live profiles (Microsoft.Xna.Framework.GamerServices), a sign-in service this
// machine lacks: nobody is ever signed in.
namespace Microsoft.Xna.Framework.GamerServices
{
	public class Gamer
	{
		private static readonly SignedInGamerCollection m_SignedInGamers = new SignedInGamerCollection();

		public static SignedInGamerCollection SignedInGamers
		{
			get { return m_SignedInGamers; }
		}
	}
}
