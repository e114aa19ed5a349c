/*
 * Logs in with email and password. Start posts both as JSON, and when the reply's code is Ok, End
 * stores data.session_id in SessionId before base.End runs the callback. The call is never queued.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Elnolin.Sdk.Helper.BackItUp {
	[SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "Login")]
	public class LoginCall : CloudCall {
		private const string LoginApiUri = "/api/v1/auth/ncs/login";

		private string userName;

		private string password;

		public string SessionId { get; private set; }

		public LoginCall(string userName, string password) {
			this.userName = userName;
			this.password = password;
		}

		public override bool CanBeQueued {
			get { return false; }
		}

		public override Uri GetUri() {
			return new Uri(EllemexBackupServerUrl + LoginApiUri);
		}

		public override void Start(Stream stream) {
			using(var writer = new StreamWriter(stream)) {
				var jsObject = new Dictionary<string, Object>() {
					{ "email", this.userName },
					{ "password", this.password }
				};
				this.SerializeJSObject(jsObject, writer);
			}

		}

		/// <summary>
		/// SessionId stays null if the code is not Ok, if data is missing or is not an object, or
		/// if it has no session_id. Result and Reason still come from ParseJSObjectToProperties.
		/// </summary>
		public override void End(Stream stream, long length) {
			using(var reader = new StreamReader(stream))
            {
				IDictionary<string, Object> jsObject = new Dictionary<string, Object>();
				this.DeserializeJSObject(jsObject, reader);
				if(this.ParseJSObjectToProperties(jsObject)) {
					if(jsObject.ContainsKey("data")) {
						var data = jsObject["data"] as IDictionary<string, Object>;
						if(data != null && data.ContainsKey("session_id")) {
							this.SessionId = (string)data["session_id"];
						}
					}
				}
			}
			base.End(stream, length);
		}
	}
}
