// Stand-in for the outside sample code's content reader: loads a CustomAvatarAnimationData from
// the .xnb files that Content/make_content.py writes (the type reference alone, no data).
using Microsoft.Xna.Framework.Content;

namespace CustomAvatarAnimation
{
	public class CustomAvatarAnimationDataReader : ContentTypeReader<CustomAvatarAnimationData>
	{
		protected override CustomAvatarAnimationData Read(ContentReader input, CustomAvatarAnimationData existingInstance)
		{
			return existingInstance ?? new CustomAvatarAnimationData();
		}
	}
}
