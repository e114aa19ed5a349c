/*
 * Logs in to a storage subscription and reads its access details. No body is written, because
 * Start is not overridden. End takes the token, the API host and the space figures of the first
 * subscription from the reply, then base.End runs the callback.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Ellemex.Library.Extensions;

namespace Elnolin.Sdk.Helper.BackItUp {
	[SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "Login")]
	public class LoginPogoplugCall : CloudCall {
		private const string PogoplugLoginUri = "/api/v1/subscriptions/pogoplug/login";

        public override Uri GetUri() {
			return new Uri(EllemexBackupServerUrl + PogoplugLoginUri);
		}

		public string AccessToken { get; private set; }

		public string APIHost { get; private set; }

		public long Capacity { get; private set; }

		public long Free { get; private set; }

		public long Used { get; private set; }

		public override void End(Stream stream, long length) {
			using(var reader = new StreamReader(stream)) {
				IDictionary<string, Object> jsObject = new Dictionary<string, Object>();
				this.DeserializeJSObject(jsObject, reader);
				// When the code is Ok and data is an object, "token" and "api_host" must both
				// exist. The space values are unboxed with (long), so capacity, free and used must
				// each be present and hold a whole number.
				if(this.ParseJSObjectToProperties(jsObject)) {
					if(jsObject.ContainsKey("data")) {
						var data = jsObject["data"] as IDictionary<string, Object>;
						if(data != null) {
							this.AccessToken = (string)data["token"];
							this.APIHost = (string)data["api_host"];
							if(data.ContainsKey("subscriptions")) {
								var list = data["subscriptions"] as IList<Object>;
								if(!list.IsNullOrEmpty()) {
									var access = list.First() as IDictionary<string, Object>;
									if(access != null) {
										var space = access["space"] as IDictionary<string, Object>;
										if(space != null) {
											this.Capacity = (long)space["capacity"];
											this.Free = (long)space["free"];
											this.Used = (long)space["used"];
										}
									}
								}
							}
						}
					}
				}
			}
			base.End(stream, length);
		}
	}
}
