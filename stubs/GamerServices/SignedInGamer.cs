// Stand-in for an Xbox Live profile signed in on a pad (Microsoft.Xna.Framework.GamerServices).
// Nobody signs in here, so none is ever made and SignedOut is never raised.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
	public class SignedInGamer : Gamer
	{
		public static event EventHandler<SignedOutEventArgs> SignedOut;

		private PlayerIndex m_PlayerIndex;
		private AvatarDescription m_Avatar;
		private GamerPresence m_Presence = new GamerPresence();
		private GamerPrivileges m_Privileges = new GamerPrivileges();

		public PlayerIndex PlayerIndex
		{
			get { return m_PlayerIndex; }
		}

		public AvatarDescription Avatar
		{
			get { return m_Avatar; }
		}

		public GamerPresence Presence
		{
			get { return m_Presence; }
		}

		public GamerPrivileges Privileges
		{
			get { return m_Privileges; }
		}
	}
}
