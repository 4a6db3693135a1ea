// Stand-in for the outside sample code that gave the game its custom avatar animations
// (Content/Anims/*). The Xbox avatar renderer does not exist here and the game reads nothing
// from an animation, so one holds no data: it is only handed to Avatar.StartAnimation.
namespace CustomAvatarAnimation
{
	public class CustomAvatarAnimationData
	{
	}
}
