/*
 * Lists named avatar animation presets: emotes, idle gestures, eight numbered standing poses and a
 * wave, numbered from zero in declaration order.
 */
namespace AvatarWrapper
{
	public enum AvatarGenderNeutralAnimationPreset
    {
        Celebrate,
        Clap,
        Angry,
        Confused,
        Cry,
        CheckHand,
        LookAround,
        ShiftWeight,
        Laugh,
        Surprise,
        Yawn,
        Stand0,
        Stand1,
        Stand2,
        Stand3,
        Stand4,
        Stand5,
        Stand6,
        Stand7,
        Wave,
    }
}
