// Stand-in for the Xbox storage device (Microsoft.Xna.Framework.Storage): the local drive of this
// machine, holding each title's containers as folders under the user's local application data.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
	public class StorageDevice
	{
		private string m_Root;

		public StorageDevice()
		{
			m_Root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
		}

		public bool IsConnected
		{
			get { return Directory.Exists(m_Root); }
		}

		/// <summary>
		/// The bytes free on the drive that holds the containers.
		/// </summary>
		public long FreeSpace
		{
			get { return new DriveInfo(m_Root).AvailableFreeSpace; }
		}

		public StorageContainer OpenContainer(string titleName)
		{
			return new StorageContainer(Path.Combine(m_Root, titleName));
		}
	}
}
