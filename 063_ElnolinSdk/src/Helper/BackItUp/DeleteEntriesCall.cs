/*
 * Asks the storage server to delete one entry by its id, writing a JSON body with a single fileid
 * key. End reads the reply only to run ParseJSObjectToProperties and then hands over to the base
 * End. No entry data is taken from the reply.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Elnolin.Sdk.Helper.BackItUp
{
	public class DeleteEntriesCall : CloudCall
	{
		private const string DeleteEntriesUri = "/files/delete";
		private string fileId;

		public CreateFileCall CreateFileCall { get; set; }

		public DeleteEntriesCall(string fileId)
		{
			this.fileId = fileId;
		}

		public override Uri GetUri()
		{
			return new Uri(StorageServer + DeleteEntriesUri);
		}

		public override void Start(Stream stream)
		{
			using (StreamWriter writer = new StreamWriter(stream))
			{
				IDictionary<string, object> item = new Dictionary<string, object> 
                { 
                    { "fileid", fileId }
                };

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
			}

			base.End(stream, length);
		}
	}
}
