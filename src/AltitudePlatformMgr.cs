using System.Collections.Generic;
using System.Text;

namespace LORVINEX {
	/// <summary>
	/// Client of the game's platform server at the URL of the AltitudePlatformConfig data.
	/// Requests run in the background; callers poll hasPendingRequests. A receipt is valid only
	/// when the server answers its verification with status 200.
	/// </summary>
	public class AltitudePlatformMgr {
		private static AltitudePlatformMgr instance;

		private List<HTTP.Request> pending = new List<HTTP.Request>();
		private HTTP.Request verifyRequest;

		public static AltitudePlatformMgr Instance {
			get {
				if (instance == null)
					instance = new AltitudePlatformMgr();
				return instance;
			}
		}

		/// <summary>
		/// Starts the verification; false when it could not be sent.
		/// </summary>
		public bool apiVerifyReceipt(string receipt) {
			verifyRequest = Post("iap/verify", receipt);
			return verifyRequest != null;
		}

		public bool IAPTransactionWasValid() {
			return verifyRequest != null && verifyRequest.isDone && verifyRequest.response != null && verifyRequest.response.status == 200;
		}

		public void apiSendLog(string log) {
			Post("log", log);
		}

		public bool hasPendingRequests() {
			pending.RemoveAll(r => r.isDone);
			return pending.Count > 0;
		}

		private HTTP.Request Post(string api, string body) {
			AltitudePlatformConfig config = GameMgr.Instance.GetAltPlatformConfig();
			if (config == null) {
				Util.LogError("AltitudePlatformMgr: AltitudePlatformConfig not found");
				return null;
			}
			HTTP.Request r = new HTTP.Request("POST", config.AltitudeURL + api, Encoding.UTF8.GetBytes(body));
			r.Send();
			pending.Add(r);
			return r;
		}
	}
}
