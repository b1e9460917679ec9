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
		public string method;
		public string uri;
		public byte[] bytes;
		volatile bool done;

		public Request() {
		}

		public Request(string method, string uri, byte[] bytes) {
			this.method = method;
			this.uri = uri;
			this.bytes = bytes;
		}

		public bool isDone { get { return done; } }

		/// <summary>Sends in the background; a refused or failed request ends done with no response.</summary>
		public void Send() {
			Task.Run(async () => {
				try {
					HttpRequestMessage msg = new HttpRequestMessage(new HttpMethod(method), uri);
					if (bytes != null)
						msg.Content = new ByteArrayContent(bytes);
					HttpResponseMessage r = await client.SendAsync(msg);
					response = new Response { status = (int)r.StatusCode, Text = await r.Content.ReadAsStringAsync() };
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
		public string Text;
	}

	public class Cookie {
		public string domain;
		public string path;
		public bool secure;
		public bool scriptAccessible = true;
	}
}
