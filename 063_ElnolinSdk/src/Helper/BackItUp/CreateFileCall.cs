/*
 * Sends a JSON create request to the storage server and turns the reply into an Entry. The
 * constructor fixes the path, mime type, size and modification time, and ParentId must be set
 * before Start writes the body. End fills Entry from the reply's data object and then hands over
 * to the base End. Retry allows five retries in total per instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;

namespace Elnolin.Sdk.Helper.BackItUp
{
	/// <summary>
	/// Creates a file or directory entry under ParentId and returns the server's entry for it. A
	/// directory is asked for with no size and no mime type.
	/// </summary>
	public class CreateFileCall : EntryCall
	{
		private const string CreateFileUri = "/files/create ";
		private int retryCount;
		private long size;
		private DateTime modification;

		public string ParentId { get; set; }

		public string Path { get; private set; }

		public string MimeType { get; private set; }

		[SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
		public Entry Entry { get; set; }

		public CreateFileCall(string path, string mimeType, long size, DateTime modification)
		{
			this.Path = path;
			this.MimeType = mimeType;
			this.size = size;
			this.modification = modification;
		}

		public override Uri GetUri()
		{
			return new Uri(StorageServer + CreateFileUri);
		}

		public override void Start(Stream stream)
		{
			// Only the last path segment is sent as the name: C:\docs\a.txt gives a.txt, and a
			// path ending in a separator gives an empty name.
			string name = System.IO.Path.GetFileName(Path);

			using (StreamWriter writer = new StreamWriter(stream))
			{
				// is_dir is true only when size is zero or below and MimeType is null or empty.
				// creationdate is the current UTC time, while modificationdate converts the given
				// time to UTC first. Both use a culture-invariant pattern ending in Z.
				IDictionary<string, object> item = new Dictionary<string, object> { 
                        { "parentid", ParentId }, 
                        { "name", name },
                        { "is_dir", size <= 0 && string.IsNullOrEmpty(MimeType) },
                        { "creationdate", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture) },
                        { "modificationdate", modification.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture) }
                    };

				// The size key is left out for zero or negative sizes, so a directory request
				// carries no size.
				if (this.size > 0)
				{
					item["size"] = this.size;
                }

                SerializeJSObject(item, writer);
            }
        }

        public override void End(Stream stream, long length)
        {
			using (StreamReader reader = new StreamReader(stream))
			{
				IDictionary<string, object> jsObject = new Dictionary<string, object>();

				DeserializeJSObject(jsObject, reader);

				ParseJSObjectToProperties(jsObject);

				// Without a data key, Entry keeps its earlier value. A data value that is not a
				// dictionary makes GetEntry return null.
				if (jsObject.ContainsKey("data"))
				{
					IDictionary<string, object> item = jsObject["data"] as IDictionary<string, object>;
					this.Entry = GetEntry(item);
				}
            }

            base.End(stream, length);
        }

        public override bool Retry()
        {
            this.retryCount++;
            // retryCount only grows and starts at 0, so calls one to five return true and the
            // sixth and later calls return false.
            return this.retryCount <= 5;
        }
    }
}
