/*
 * Fetches one share by id with a GET that puts the id in the query string. The inherited
 * EntriesCall End reads the returned entries and details.
 */
using System;
using System.Globalization;

namespace Elnolin.Sdk.Helper.BackItUp
{
	public class GetShareCall : EntriesCall
	{
		private string shareId;
		private const string GetShareUri = "/shares/get?shareid={0}";
		
		public GetShareCall(string shareId)
			: base(0, MaxEntriesNumber)
		{
			this.shareId = shareId;
		}

		public override Uri GetUri()
		{
			return new Uri(StorageServer + String.Format(CultureInfo.InvariantCulture, GetShareUri, shareId));
		}
	}
}
