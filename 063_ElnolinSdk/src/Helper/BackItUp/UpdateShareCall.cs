/*
 * Adds files to and removes files from an existing share. Start posts shareid plus to_add and
 * to_delete, each only when it is non-empty. End reads the reply as a series of JSON objects,
 * collecting entries from add actions into Entries and file ids from delete actions into
 * DeletedFiles. It then sets Ok and invokes Callback itself instead of calling the base End.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ellemex.Library.Extensions;

namespace Elnolin.Sdk.Helper.BackItUp
{
	public class UpdateShareCall : EntriesCall
	{
		private string shareId;
		private IEnumerable<string> filesToAdd;
		private IEnumerable<string> filesToDelete;
		private const string UpdateShareUri = "/shares/update";
		public IEnumerable<string> Files { get { return filesToAdd; } }

		/// <summary>
		/// Filled only by End and never cleared in this class.
		/// </summary>
		private IList<string> deletedFiles = new List<string>();
		public IEnumerable<string> DeletedFiles { get { return deletedFiles; } }

		public UpdateShareCall(string shareId, IEnumerable<string> filesToAdd, IEnumerable<string> filesToDelete)
			: base(0, MaxEntriesNumber)
		{
			this.shareId = shareId;
			this.filesToAdd = filesToAdd;
			this.filesToDelete = filesToDelete;
		}

		public override Uri GetUri()
		{
			return new Uri(StorageServer + UpdateShareUri);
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
				IDictionary<string, object> item = new Dictionary<string, object>
					{
						{ "shareid", shareId }
					};
				// Empty lists are left out of the body, so a request with only deletions sends
				// just shareid and to_delete.
				if (!Ellemex.Library.Extensions.CollectionExtensions.IsNullOrEmpty(filesToAdd)) item["to_add"] = filesToAdd;
				if (!Ellemex.Library.Extensions.CollectionExtensions.IsNullOrEmpty(filesToDelete)) item["to_delete"] = filesToDelete;

				SerializeJSObject(item, writer);
			}
		}

		public override void End(Stream stream, long length)
		{
			using (StreamReader reader = new StreamReader(stream))
			{
				IList<Entry> items = new List<Entry>();
				// The loop repeats DeserializeJSObject until the reader reaches end of stream and
				// handles each object it yields. Empty results are skipped.
				while (!reader.EndOfStream)
				{
					IDictionary<string, object> jsObject = new Dictionary<string, object>();

					DeserializeJSObject(jsObject, reader);

					if (Ellemex.Library.Extensions.CollectionExtensions.IsNullOrEmpty(jsObject))
						continue;

					if (jsObject.ContainsKey("details"))
					{
						IDictionary<string, object> details = jsObject["details"] as IDictionary<string, object>;
						if (details != null)
						{
							// details must hold an action key. add expects data to be an entry
							// dictionary, delete expects data to be a file-id string, and any
							// other action is ignored.
							string action = (string)details["action"];
							if (action == "add")
							{
								if (jsObject.ContainsKey("data"))
								{
									IDictionary<string, object> data = jsObject["data"] as IDictionary<string, object>;

									if (data != null)
									{
										Entry entry = GetEntry(data);
										if (entry != null)
											items.Add(entry);
									}
								}
							}
							else if (action == "delete")
							{
								if (jsObject.ContainsKey("data"))
								{
									string fileId = jsObject["data"] as string;
									if (!string.IsNullOrEmpty(fileId))
									{
										deletedFiles.Add(fileId);
									}
								}
							}
						}
					}
				}

				// Entries is replaced only when something was added, so a reply with only
				// deletions leaves it unchanged.
				if (items.Count > 0)
				{
					this.Entries = items;
				}
			}

			// Result is Ok whatever the reply contains, since ParseJSObjectToProperties is not
			// consulted here.
			this.Result = CallResult.Ok;

			if (Callback != null)
			{
				Callback(this);
			}
		}
	}
}
