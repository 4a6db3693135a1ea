// Stand-in for the toon-shading presets of the cartoon renderer, whose shaders are missing: the
// game only reads whether a preset shades as toon ("Toon") or plainly ("Lambert").
namespace AppNamespace
{
	public class NonPhotoRealisticSettings
	{
		public bool EnableToonShading;

		/// <summary>
		/// Preset 0 shades plainly, preset 1 (the one App uses) as toon.
		/// </summary>
		public static NonPhotoRealisticSettings[] PresetSettings =
		{
			new NonPhotoRealisticSettings(false),
			new NonPhotoRealisticSettings(true),
		};

		public NonPhotoRealisticSettings(bool enableToonShading)
		{
			EnableToonShading = enableToonShading;
		}
	}
}
