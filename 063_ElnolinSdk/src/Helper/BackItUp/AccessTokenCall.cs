/*
 * Exchanges an existing token at the exchange endpoint. Start posts the token and a fixed service
 * name as JSON. End reads the reply and keeps only what ParseJSObjectToProperties sets (Result,
 * Reason, Details), then base.End runs the callback.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Elnolin.Sdk.Helper.BackItUp {
	public class AccessTokenCall : CloudCall {
		private const string AccessTokenUri = "/api/v1/accesstokens/exchange";

		private string token;

		public AccessTokenCall(string token) {
			this.token = token;
		}

		public override Uri GetUri() {
			return new Uri(EllemexBackupServerUrl + AccessTokenUri);
		}

		/// <summary>
		/// Disposing the writer flushes the body and closes the request stream, so nothing can be
		/// written after Start returns.
		/// </summary>
		public override void Start(Stream stream) {
			using(var writer = new StreamWriter(stream)) {
				var jsObject = new Dictionary<string, Object>() {
					{ "access_token", this.token },
					{ "service", "storage-apis" }
				};
				this.SerializeJSObject(jsObject, writer);
			}

		}

		public override void End(Stream stream, long length) {
			using(var reader = new StreamReader(stream)) {
				IDictionary<string, Object> jsObject = new Dictionary<string, Object>();
				this.DeserializeJSObject(jsObject, reader);
				if(this.ParseJSObjectToProperties(jsObject)) {
					if(jsObject.ContainsKey("data")) {
						var data = jsObject["data"] as IDictionary<string, Object>;
					}
				}
			}
			base.End(stream, length);
		}
	}
}
