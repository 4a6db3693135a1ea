// Stand-in for Xbox Live profiles (Microsoft.Xna.Framework.GamerServices): the arguments of
// SignedInGamer.SignedOut, which nobody raises here.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
	public class SignedOutEventArgs : EventArgs
	{
		private SignedInGamer m_Gamer;

		public SignedInGamer Gamer
		{
			get { return m_Gamer; }
		}
	}
}
