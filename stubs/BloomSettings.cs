// Stand-in for the bloom presets, which belong to the bloom post-process whose shaders are
// missing (see BloomManager): the presets the game picks from, with nothing to tune.
namespace AppNamespace
{
	public class BloomSettings
	{
		/// <summary>
		/// Preset 0 is used in play and preset 4 on level 5.
		/// </summary>
		public static BloomSettings[] PresetSettings =
		{
			new BloomSettings(),
			new BloomSettings(),
			new BloomSettings(),
			new BloomSettings(),
			new BloomSettings(),
		};
	}
}
