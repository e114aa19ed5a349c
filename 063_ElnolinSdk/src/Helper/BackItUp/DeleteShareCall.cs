/*
 * Deletes a share by posting its id as the shareid key of a JSON body. The class derives from
 * EntriesCall, so the reply goes through the inherited End. Its ParseData and ParseDetail fill
 * Entries, Total and Count when the reply carries data and details.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Elnolin.Sdk.Helper.BackItUp
{
	public class DeleteShareCall : EntriesCall
	{
		private string shareId;
		private const string DeleteShareUri = "/shares/delete";

		public DeleteShareCall(string shareId)
			: base(0, MaxEntriesNumber)
		{
			this.shareId = shareId;
		}

		public override Uri GetUri()
		{
			return new Uri(StorageServer + DeleteShareUri);
		}

		public override bool IsGetMethod
		{
			get { return false; }
		}

		public override string GetMethod()
		{
			return MethodPost;
		}

		public override void Start(Stream stream)
		{
			using (StreamWriter writer = new StreamWriter(stream))
			{
				SerializeJSObject(new Dictionary<string, object> { { "shareid", shareId } }, writer);
			}
		}
	}
}
