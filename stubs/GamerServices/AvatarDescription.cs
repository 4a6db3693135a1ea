// Stand-in for an Xbox avatar's description (Microsoft.Xna.Framework.GamerServices). The avatar
// renderer does not exist here, so a description holds nothing to draw; one made by CreateRandom
// is valid.
namespace Microsoft.Xna.Framework.GamerServices
{
	public class AvatarDescription
	{
		private bool m_bValid;

		public static AvatarDescription CreateRandom()
		{
			AvatarDescription description = new AvatarDescription();
			description.m_bValid = true;
			return description;
		}

		public bool IsValid
		{
			get { return m_bValid; }
		}
	}
}
