// Stand-in for the outside sample code's content reader: reads a CustomAvatarAnimationData
// (its length in ticks) from the .xnb files that Content/make_content.py writes.
using System;
using Microsoft.Xna.Framework.Content;

namespace CustomAvatarAnimation
{
	public class CustomAvatarAnimationDataReader : ContentTypeReader<CustomAvatarAnimationData>
	{
		protected override CustomAvatarAnimationData Read(ContentReader input, CustomAvatarAnimationData existingInstance)
		{
			CustomAvatarAnimationData anim = existingInstance ?? new CustomAvatarAnimationData();
			anim.Length = new TimeSpan(input.ReadInt64());
			return anim;
		}
	}
}
