/*
 * Obtains a token type and an access token with a password grant. Start posts the user's email and
 * password as JSON, together with the class's client id, the given client name and the client
 * secret. End copies data.token_type and data.access_token into the properties, then base.End runs
 * the callback. The call is never queued.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Elnolin.Sdk.Helper.BackItUp {
	public class AuthorizationCall : CloudCall {
		private const string AuthorizationUri = "/api/v1/auth/ncs/authorize";

		private const string ClientId = "YOUR_CLIENT_ID";

		private const string ClientSecret = "YOUR_CLIENT_SECRET";

		private string clientName;

		private string email;

		private string password;

		public string TokenType { get; private set; }

		public string AccessToken { get; private set; }

		public AuthorizationCall(string clientName, string email, string password) {
			this.clientName = clientName;
			this.email = email;
			this.password = password;
		}

		public override bool CanBeQueued {
			get { return false; }
		}

		public override Uri GetUri() {
			return new Uri(EllemexBackupServerUrl + AuthorizationUri);
		}

		public override void Start(Stream stream) {
			using(var writer = new StreamWriter(stream)) {
				var jsObject = new Dictionary<string, Object>() {
					{ "email", this.email },
					{ "password", this.password },
					{ "grant_type", "password" },
					{ "client_id", ClientId },
					{ "client_name", this.clientName },
					{ "client_secret", ClientSecret }
				};
				this.SerializeJSObject(jsObject, writer);
			}

		}

		/// <summary>
		/// The token properties stay null unless the reply's code is Ok and it holds a "data"
		/// object. Inside that object both keys must exist, because the dictionary indexer throws
		/// KeyNotFoundException for a missing one.
		/// </summary>
		public override void End(Stream stream, long length) {
            using(var reader = new StreamReader(stream)) {
				IDictionary<string, Object> jsObject = new Dictionary<string, Object>();
				this.DeserializeJSObject(jsObject, reader);
				if(this.ParseJSObjectToProperties(jsObject)) {
					if(jsObject.ContainsKey("data")) {
						var data = jsObject["data"] as IDictionary<string, Object>;
						if(data != null) {
							this.TokenType = (string)data["token_type"];
							this.AccessToken = (string)data["access_token"];
						}
					}
				}
			}
			base.End(stream, length);
		}
	}
}
