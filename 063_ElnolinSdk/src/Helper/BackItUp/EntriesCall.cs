/*
 * Base class for calls that return a page of entries. The constructor stores offset and count. End
 * parses the JSON reply and, only when ParseJSObjectToProperties returns true, runs ParseData to
 * fill Entries and then ParseDetail to read total and count. Subclasses override ParseData for
 * other reply shapes and reuse GetEntries.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Elnolin.Sdk.Helper.BackItUp
{
	public class EntriesCall : EntryCall
	{
		private long offset;
		private long count;
		protected const int MaxEntriesNumber = 500;

		public long Total { get; private set; }

		public long Offset { get { return offset; } }

		public long Count { get { return count; } }

		[SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
		[SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
		public IList<Entry> Entries { get; protected set; }

		public EntriesCall(long offset, long count)
		{
			this.offset = offset;
			// A count of zero or below falls back to 500: new EntriesCall(0, 0) gives Count 500,
			// while a count of 20 stays 20.
			this.count = count > 0 ? count : MaxEntriesNumber;
		}

		public override bool IsGetMethod
		{
			get { return true; }
		}

		public override string GetMethod()
		{
			return MethodGet;
		}

		public override void End(Stream stream, long length)
		{
			using (StreamReader reader = new StreamReader(stream))
			{
				IDictionary<string, object> jsObject = new Dictionary<string, object>();

				DeserializeJSObject(jsObject, reader);

				if (ParseJSObjectToProperties(jsObject))
                {
					ParseData(jsObject);
					ParseDetail(jsObject);
                }
            }

            base.End(stream, length);
        }

		protected virtual void ParseData(IDictionary<string, object> jsObject)
		{
			if (jsObject != null && jsObject.ContainsKey("data"))
			{
				IList<object> data = jsObject["data"] as IList<object>;

				if (data != null)
				{
					this.GetEntries(data);
				}
			}
		}

		protected virtual void ParseDetail(IDictionary<string, object> jsObject)
		{
			if (jsObject != null && jsObject.ContainsKey("details"))
			{
				IDictionary<string, object> details = jsObject["details"] as IDictionary<string, object>;
				if (details != null)
				{
					Total = (long)details["total"];
					// The server's count replaces the requested one, so Count after End reflects
					// the reply rather than the request.
					count = (long)details["count"];
				}
			}
		}

		protected void GetEntries(IList<object> data)
		{
			if (data == null)
				return;

			IList<Entry> items = new List<Entry>();
			// The foreach casts each element to a dictionary, so a non-dictionary element throws
			// InvalidCastException. Null elements are skipped.
			foreach (IDictionary<string, object> item in data)
			{
				if (item != null)
				{
					items.Add(this.GetEntry(item));
				}
			}

			// Entries keeps its earlier value when no item was read, so an empty data list does
			// not clear earlier results.
			if (items.Count > 0)
			{
				Entries = items;
			}
		}
	}
}
