// Stand-in for Xbox Live privileges (Microsoft.Xna.Framework.GamerServices): nothing can be bought.
namespace Microsoft.Xna.Framework.GamerServices
{
	public class GamerPrivileges
	{
		public bool AllowPurchaseContent
		{
			get { return false; }
		}
	}
}
