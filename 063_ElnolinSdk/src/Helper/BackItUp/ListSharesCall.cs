/*
 * Lists one page of shares with a GET built from Offset and Count. The inherited EntriesCall
 * parses the entries and details from the reply.
 */
using System;
using System.Globalization;

namespace Elnolin.Sdk.Helper.BackItUp
{
	public class ListSharesCall : EntriesCall
	{
		private const string ListSharesUri = "/shares/list?offset={0}&num={1}";

		public ListSharesCall(long offset, long count) : base(offset, count)
		{
		}

		public override Uri GetUri()
		{
			return new Uri(StorageServer + String.Format(CultureInfo.InvariantCulture, ListSharesUri, Offset, Count));
		}
	}
}
