/*
 * Posts a list of file names to the share-create endpoint and reads back the new share and its
 * files. Start writes the paths as a filenames array. The inherited EntriesCall.End calls the
 * overridden ParseData, which sets File from data.share and Entries from data.files.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Elnolin.Sdk.Helper.BackItUp
{
	public class CreateShareCall : EntriesCall
	{
		private const string CreateShareUri = "/shares/create";
		private IEnumerable<string> paths;

		public File File { get; private set; }

		public IEnumerable<string> Files { get { return paths; } }

		public CreateShareCall(IEnumerable<string> paths)
			: base(0, MaxEntriesNumber)
		{
			this.paths = paths;
		}

		public override Uri GetUri()
		{
			return new Uri(StorageServer + CreateShareUri);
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
				SerializeJSObject(new Dictionary<string, object> { { "filenames", paths } }, writer);
			}
		}

		protected override void ParseData(IDictionary<string, object> jsObject)
		{
			if (jsObject != null && jsObject.ContainsKey("data"))
			{
				IDictionary<string, object> data = jsObject["data"] as IDictionary<string, object>;
				if (data != null)
				{
					if (data.ContainsKey("share"))
					{
						IDictionary<string, object> share = data["share"] as IDictionary<string, object>;
						if (share != null)
						{
							// GetEntry builds a Directory when is_dir is true, so the as cast
							// leaves File null for a share marked as a directory.
							this.File = GetEntry(share) as File;
						}
					}

					if (data.ContainsKey("files"))
					{
						IList<object> items = data["files"] as IList<object>;
						if (items != null)
						{
							// GetEntries replaces Entries only when at least one item is read, so
							// an empty files list leaves Entries unchanged.
							this.GetEntries(items);
						}
					}
				}
			}
		}
	}
}
