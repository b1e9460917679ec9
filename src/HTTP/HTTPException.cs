namespace HTTP
{
	/// <summary>
	/// Provide specific information about unsuccessful <code>HTTP Status Codes</code>. 440, 449, etc.
	/// </summary>
	public class HTTPException : System.Exception
	{
		/// <summary>
		/// Carries only a message; no status code is stored here.
		/// </summary>
		public HTTPException(string message) : base(message)
		{
			
		}
	}
}
