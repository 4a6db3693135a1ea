// Stand-in for the Xbox Live Guide of Microsoft.Xna.Framework.GamerServices, a service this machine
// lacks. The game stays unpaid (IsTrialMode is true; only a test's own call to SimulateTrialMode
// changes it), no Guide overlay is ever shown, the marketplace buys nothing and the sign-in pane
// signs nobody in. The storage device selector hands back the one local storage device.
using System;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
	public static class Guide
	{
		private static bool m_bTrialMode = true;

		/// <summary>
		/// For tests only: nothing in the game or its start sets it.
		/// </summary>
		public static bool SimulateTrialMode
		{
			get { return m_bTrialMode; }
			set { m_bTrialMode = value; }
		}

		public static bool IsTrialMode
		{
			get { return m_bTrialMode; }
		}

		public static bool IsVisible
		{
			get { return false; }
		}

		public static void ShowMarketplace(PlayerIndex player)
		{
		}

		public static void ShowSignIn(int paneCount, bool onlineOnly)
		{
		}

		/// <summary>
		/// There is only one device to choose, so the selection is complete at once and the
		/// callback runs before this returns.
		/// </summary>
		public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
		{
			TaskCompletionSource<StorageDevice> selection = new TaskCompletionSource<StorageDevice>(state);
			selection.SetResult(new StorageDevice());
			if (callback != null)
			{
				callback(selection.Task);
			}
			return selection.Task;
		}

		public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
		{
			return ((Task<StorageDevice>)result).Result;
		}
	}
}
