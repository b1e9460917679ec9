namespace LORVINEX {
	/// <summary>
	/// Base of the states the player plays in (run and robot fight).
	/// </summary>
	public class PlayableGameState : GameState {
	}
}
