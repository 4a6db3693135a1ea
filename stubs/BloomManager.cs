// Stand-in for the bloom post-process, a renderer part whose shaders are missing: it keeps the
// settings the game sets and draws nothing extra, so each frame is shown as it was drawn.
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace AppNamespace
{
	public class BloomManager
	{
		public BloomSettings settings = BloomSettings.PresetSettings[0];

		public void LoadContent(ContentManager content, GraphicsDevice device)
		{
		}

		public void Bloom()
		{
		}

		/// <summary>
		/// The flash of the bloom when a fly is caught: with no bloom shader there is nothing to flash.
		/// </summary>
		public void StartCaughtFlyEffect()
		{
		}
	}
}
