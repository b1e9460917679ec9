// Stand-in for UnityHTTP (Andy Burke), namespace HTTP: Request, Response and Cookie with the members src
// uses, sending over System.Net.Http. The rest of the namespace (RequestState, ContentsChangedDelegate,
// CookieAccessInfo, HTTPException, DiskCacheOperation) is in src.
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace HTTP {
	public class Request {
		static readonly HttpClient client = new HttpClient();
		public Response response;
		readonly string method, uri;
		readonly byte[] bytes;
		volatile bool done;

		internal Request() {
		}

		public Request(string method, string uri, byte[] bytes) {
			this.method = method;
			this.uri = uri;
			this.bytes = bytes;
		}

		public bool isDone { get { return done; } }

		// Sends in the background; a refused or failed request ends done with no response.
		public void Send() {
			Task.Run(async () => {
				try {
					HttpRequestMessage msg = new HttpRequestMessage(new HttpMethod(method), uri);
					if (bytes != null)
						msg.Content = new ByteArrayContent(bytes);
					response = new Response { status = (int)(await client.SendAsync(msg)).StatusCode };
				}
				catch (System.Exception e) {
					Debug.Log("HTTP: " + method + " " + uri + " failed: " + e.Message);
				}
				done = true;
			});
		}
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
