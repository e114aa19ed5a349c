/*
 * Searches for entries of one or more media types with paging, and allows two retries per
 * instance.
 */
using System;
using System.Globalization;

namespace Elnolin.Sdk.Helper.BackItUp
{
	public class SearchEntriesCall : EntriesCall
	{
		private string mediaType;
		private const string SearchEntriesUri = "/files/search?offset={0}&num={1}&searchcrit={2}";
		private const string MediaTypeFormat = "mediatype%3D%22{0}%22";
		private int retryCount;

		public string MediaType { get { return mediaType; } }

		public SearchEntriesCall(string mediaType, long offset, long count)
			: base(offset, count)
		{
			this.mediaType = mediaType;
		}

		public override bool Retry()
		{
			this.retryCount++;
			return this.retryCount <= 2;
		}

		public override Uri GetUri()
		{
			// mediaType is split on |, and each part is wrapped as mediatype%3D%22x%22, the
			// percent-encoded form of mediatype="x". The parts are joined with or, so audio|video
			// gives mediatype%3D%22audio%22 or mediatype%3D%22video%22.
			string[] mediaTypes = this.mediaType.Split('|');
			string mediaType = string.Empty;
			foreach (string mt in mediaTypes)
			{
				if (!string.IsNullOrEmpty(mediaType))
					mediaType += " or ";

				mediaType += String.Format(CultureInfo.InvariantCulture, MediaTypeFormat, mt);
			}

			return new Uri(StorageServer + String.Format(CultureInfo.InvariantCulture, SearchEntriesUri, Offset, Count, mediaType));
		}
	}
}
