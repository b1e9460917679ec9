// Stand-in for the Facebook SDK for Unity (static FB): a sign-in service where nobody is logged in.
public sealed class FB {
	public static string UserId { get { return string.Empty; } }
}
