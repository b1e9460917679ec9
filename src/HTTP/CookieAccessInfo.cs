/*
 * Holds the domain, path, secure flag and script-access flag describing a cookie's access scope;
 * secure is false and scriptAccessible true unless a constructor sets them.
 */
namespace HTTP
{
	public class CookieAccessInfo
	{
		public string domain;
		public string path;
		public bool secure;
		public bool scriptAccessible = true;
		
		public CookieAccessInfo(string domain, string path)
		{
			this.domain = domain;
			this.path = path;
		}

		public CookieAccessInfo(string domain, string path, bool secure)
		{
			this.domain = domain;
			this.path = path;
			this.secure = secure;
		}

		public CookieAccessInfo(string domain, string path, bool secure, bool scriptAccessible)
		{
			this.domain = domain;
			this.path = path;
			this.secure = secure;
			this.scriptAccessible = scriptAccessible;
		}
		
		/// <summary>
		/// Copies all four access fields from an existing cookie, which must not be null.
		/// </summary>
		public CookieAccessInfo(Cookie cookie)
		{
			this.domain = cookie.domain;
			this.path = cookie.path;
			this.secure = cookie.secure;
			this.scriptAccessible = cookie.scriptAccessible;
		}
	}
}
