// Stand-in for the outside sample code that gave the game its custom avatar animations
// (Content/Anims/*). The Xbox avatar renderer does not exist here, so an animation holds only
// its length, for the avatar stand-in to play it for that long.
using System;

namespace CustomAvatarAnimation
{
	public class CustomAvatarAnimationData
	{
		public TimeSpan Length;
	}
}
