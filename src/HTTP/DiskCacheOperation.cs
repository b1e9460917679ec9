#if UNITY_WP8
using System.IO.IsolatedStorage;
#endif

namespace HTTP
{
	public class DiskCacheOperation
	{
		public bool isDone;
		
		public bool fromCache;

		public Request request;
	}
}
