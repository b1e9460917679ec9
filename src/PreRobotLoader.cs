namespace LORVINEX {
	/// <summary>
	/// The PreRunLoader for the robot fight: rebuilds RobotMode.
	/// </summary>
	public class PreRobotLoader : PreRunLoader {
		protected override string GetModeName() {
			return "RobotMode";
		}
	}
}
