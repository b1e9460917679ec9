// Stand-in for UnityHTTP (Andy Burke), namespace HTTP: Request, Response and Cookie with the members src
// reads. The rest of the namespace (RequestState, ContentsChangedDelegate, CookieAccessInfo,
// HTTPException, DiskCacheOperation) is in src. No src line sends a request (the only caller, the
// TorveTix stand-in, is refused without one), so none is sent from here.
namespace HTTP {
	public class Request {
		public Response response;
	}

	public class Response {
		public int status;
	}

	public class Cookie {
		public string domain;
		public string path;
		public bool secure;
		public bool scriptAccessible = true;
	}
}
