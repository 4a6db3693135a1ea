namespace AppNamespace
{
	/// <summary>
	/// Other names the heli boss uses for its SpeechManager.ConvName conversations.
	/// </summary>
	class HeliBoss_First_Stem
	{
		public enum conv
		{
			CONV_HELIBOSS_TALK_1 = SpeechManager.ConvName.Conv_L10_HeliBoss_Enter,
			CONV_HELIBOSS_DEATH = SpeechManager.ConvName.Conv_L10_HeliBoss_Leave
		}
	}
}
