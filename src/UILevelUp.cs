namespace LORVINEX {
	/// <summary>
	/// The level-up screen that the summaries open once the level's goals are complete; it shows the
	/// player's level and its reward as UILevelUpReward does.
	/// </summary>
	public class UILevelUp : UILevelUpReward {
	}
}
