// Stand-in for an Xbox storage container (Microsoft.Xna.Framework.Storage): a real folder on this
// machine, made when it is opened. TitleLocation is the folder of the executable.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
	public class StorageContainer : IDisposable
	{
		private string m_Path;

		public StorageContainer(string path)
		{
			m_Path = path;
			Directory.CreateDirectory(m_Path);
		}

		public static string TitleLocation
		{
			get { return AppContext.BaseDirectory; }
		}

		public string Path
		{
			get { return m_Path; }
		}

		/// <summary>
		/// The files are written and closed by their own streams, so there is nothing left to let go.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
