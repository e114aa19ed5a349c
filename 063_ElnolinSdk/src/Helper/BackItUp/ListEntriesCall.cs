/*
 * Lists one page of entries under a parent with a GET. Offset 0, count 0 and parent p give
 * ?offset=0&num=500&parentid=p, because the base class turns count 0 into 500. The inherited End
 * fills Entries.
 */
using System;
using System.Globalization;

namespace Elnolin.Sdk.Helper.BackItUp
{
	public class ListEntriesCall : EntriesCall
	{
		private const string ListEntriesUri = "/files/list?offset={0}&num={1}&parentid={2}";
		private string parentId;

		public string ParentId
		{
			get { return parentId; }
		}

		public ListEntriesCall(string parentId, long offset, long count)
			: base(offset, count)
		{
			this.parentId = parentId;
		}

		public override Uri GetUri()
		{
			return new Uri(StorageServer + String.Format(CultureInfo.InvariantCulture, ListEntriesUri, Offset, Count, parentId));
		}
	}
}
