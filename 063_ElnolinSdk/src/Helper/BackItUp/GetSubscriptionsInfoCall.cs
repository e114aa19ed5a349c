/*
 * Reads storage space figures for one subscription provider from the backup server. The GET uses
 * the permanent token and sends no body. End takes the first element of the reply's data array and
 * copies capacity, free and used from its space object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;

namespace Elnolin.Sdk.Helper.BackItUp
{
	public class GetSubscriptionsInfoCall : CloudCall
	{
		private const string GetSubscriptionsInfoUri = "/api/v1/subscriptions/{0}";
		private string provider;

		public long Capacity { get; private set; }

		public long Free { get; private set; }

		public long Used { get; private set; }

		public override bool IsGetMethod
		{
			get { return true; }
		}

		public override string GetMethod()
		{
			return MethodGet;
		}

		public override Uri GetUri()
		{
			// The provider is inserted as the last path segment, so provider p gives
			// /api/v1/subscriptions/p.
			return new Uri(EllemexBackupServerUrl + String.Format(CultureInfo.CurrentCulture, GetSubscriptionsInfoUri, provider));
		}

		public override bool UsePermanentToken()
		{
			return true;
		}

		public GetSubscriptionsInfoCall(string provider)
		{
			this.provider = provider;
		}

		/// <summary>
		/// Start is overridden empty, so no request body is written for this GET.
		/// </summary>
		public override void Start(Stream stream)
		{
		}

		public override void End(Stream stream, long length)
		{
			using (StreamReader reader = new StreamReader(stream))
			{
				IDictionary<string, object> jsObject = new Dictionary<string, object>();

				DeserializeJSObject(jsObject, reader);

				if (ParseJSObjectToProperties(jsObject) && jsObject.ContainsKey("data"))
				{
					IList<object> data = jsObject["data"] as IList<object>;

					// Only the first subscription is read. An empty or missing data array leaves
					// all three values at 0.
					if (data != null && data.Count > 0)
					{
						IDictionary<string, object> subscription = data[0] as IDictionary<string, object>;
						if (subscription != null && subscription.ContainsKey("space"))
						{
							IDictionary<string, object> space = subscription["space"] as IDictionary<string, object>;
							if (space != null)
							{
								// A null capacity or free becomes 0, but a null used becomes
								// long.MaxValue, so a missing usage figure shows as the largest
								// possible value rather than zero.
								object capacity = space["capacity"];
								if (capacity != null)
									Capacity = (long)capacity;
								else
									Capacity = 0;

								object free = space["free"];
								if (free != null)
									Free = (long)free;
								else
									Free = 0;

								object used = space["used"];
								if (used != null)
									Used = (long)used;
								else
									Used = long.MaxValue;
							}
						}
					}
				}
			}

			base.End(stream, length);
		}
	}
}
