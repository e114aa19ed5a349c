/*
 * Fetches the credentials and space of a storage subscription. Start writes no body. End copies
 * the token type, access token and API host from data, then the provider and space figures of the
 * first subscription, and base.End runs the callback last. The call is never queued.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Ellemex.Library.Extensions;

namespace Elnolin.Sdk.Helper.BackItUp {
    public class SubscriptionsCall : CloudCall {
        private const string SubscriptionsUri = "/api/v1/subscriptions/storage/auth";

        public string TokenType { get; private set; }

        public string AccessToken { get; private set; }

        public string APIHost { get; private set; }

        public string Provider { get; private set; }

        public long Capacity { get; private set; }
        public long Free { get; private set; }
        public long Used { get; private set; }

        public override bool CanBeQueued 
		{
			get 
			{ 
				return false; 
			}
		}

        public override Uri GetUri() {
			return new Uri(EllemexBackupServerUrl + SubscriptionsUri);
        }

		public override void Start(Stream stream) {
		}

		public override void End(Stream stream, long length) {
			using(StreamReader reader = new StreamReader(stream)) {
				IDictionary<string, object> jsObject = new Dictionary<string, object>();
				DeserializeJSObject(jsObject, reader);
				if(ParseJSObjectToProperties(jsObject)) {
					if(jsObject.ContainsKey("data")) {
						var data = jsObject["data"] as IDictionary<string, Object>;
						if(data != null) 
						{
							// These three keys must exist once the code is Ok and data is an
							// object, because the dictionary indexer throws for a missing key.
							this.TokenType = (string)data["token_type"];
							this.AccessToken = (string)data["access_token"];
							this.APIHost = (string)data["api_host"];
							if(data.ContainsKey("subscriptions")) {
								if(!(data["subscriptions"] as IList<Object>).IsNullOrEmpty()) {
									var subscription = (data["subscriptions"] as IList<Object>).First() as IDictionary<string, Object>;
									if(subscription != null) {
										if(subscription.ContainsKey("provider")) {
											this.Provider = (string)subscription["provider"];
										}
										if(subscription.ContainsKey("space")) {
											// Inside space the capacity, free and used keys must
											// exist, but each may be JSON null, which
											// DeserilizeData turns into null. Example: capacity
											// 100 with free and used null gives Capacity 100, Free
											// 0 and Used Int64.MaxValue. Without a provider or
											// space entry, those properties keep their earlier
											// values.
											if(subscription["space"] as IDictionary<string, Object> != null) {
												object capacity = (subscription["space"] as IDictionary<string, Object>)["capacity"];
												if(capacity != null)
													this.Capacity = (long)capacity;
												else
													this.Capacity = 0;
												object free = (subscription["space"] as IDictionary<string, Object>)["free"];
												if(free != null)
													this.Free = (long)free;
												else
													this.Free = 0;
												object used = (subscription["space"] as IDictionary<string, Object>)["used"];
												if(used != null)
													this.Used = (long)used;
												else
													this.Used = Int64.MaxValue;
											}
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
