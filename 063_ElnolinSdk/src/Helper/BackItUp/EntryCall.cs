/*
 * Turns one JSON entry dictionary into a Directory or a File, with is_dir choosing the type. A
 * file also takes its mime type, size, trimmed metadata tags, track number and link URIs. Both
 * kinds then take id, link id, parent id, name and dates. A missing string key becomes an empty
 * string and a missing date becomes DateTime.MinValue.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Elnolin.Sdk.Helper.BackItUp
{
	public class EntryCall : CloudCall
	{
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Int32.TryParse(System.String,System.Int32@)")]
		protected Entry GetEntry(IDictionary<string, object> item)
		{
			if (item == null)
				return null;

			Entry entry = null;
			// Only an is_dir key whose value is true makes a Directory; a missing key or false
			// gives a File.
			if (item.ContainsKey("is_dir") && (bool)item["is_dir"])
			{
				entry = new Directory();
			}
			else
			{
				File file = new File();
				file.MimeType = item.ContainsKey("mimetype") ? ((string)item["mimetype"]).Trim() : string.Empty;
				file.Size = item.ContainsKey("size") ? (long)item["size"] : 0;

				// A metadata value that is not a dictionary is treated as missing, and the urls
				// value below is handled the same way.
				IDictionary<string, object> metadata = item.ContainsKey("metadata") ? item["metadata"] as IDictionary<string, object> : null;
				if (metadata != null)
				{
					file.Title = metadata.ContainsKey("title") ? ((string)metadata["title"]).Trim() : string.Empty;
					file.Album = metadata.ContainsKey("album") ? ((string)metadata["album"]).Trim() : string.Empty;
					file.Artist = metadata.ContainsKey("artist") ? ((string)metadata["artist"]).Trim() : string.Empty;
					file.Genre = metadata.ContainsKey("genre") ? ((string)metadata["genre"]).Trim() : string.Empty;
					int tn = 0;
					if (metadata.ContainsKey("originalTrackNumber"))
					{
						// Only the part before the first slash counts, so 3/12 gives 3. Text that
						// does not parse leaves tn at 0.
						string[] trackNumber = ((string)metadata["originalTrackNumber"]).Split('/');
						if (trackNumber.Length > 0)
							int.TryParse(trackNumber[0], out tn);
					}
					// TrackNumber is set only when a metadata dictionary exists; without one the
					// property keeps its default.
					file.TrackNumber = tn;
				}

				IDictionary<string, object> urls = item.ContainsKey("urls") ? item["urls"] as IDictionary<string, object> : null;
				if (urls != null)
				{
					// Each absent URI key yields null. A present value must be an absolute URI, or
					// new Uri rejects it.
					file.Thumbnail = urls.ContainsKey("thumbnail") ? new Uri((string)urls["thumbnail"]) : null;
					file.Preview = urls.ContainsKey("preview") ? new Uri((string)urls["preview"]) : null;
					file.Download = urls.ContainsKey("download") ? new Uri((string)urls["download"]) : null;
					file.Upload = urls.ContainsKey("upload") ? new Uri((string)urls["upload"]) : null;
					file.View = urls.ContainsKey("view") ? new Uri((string)urls["view"]) : null;
				}

				entry = file;
			}

			entry.Id = item.ContainsKey("fileid") ? (string)item["fileid"] : string.Empty;
			entry.LinkId = item.ContainsKey("linked_fileid") ? (string)item["linked_fileid"] : string.Empty;
			entry.ParentId = item.ContainsKey("parentid") ? (string)item["parentid"] : string.Empty;
			// name is turned into text with ToString, unlike the other keys, which are cast, so a
			// non-string name is still accepted.
			entry.Name = item.ContainsKey("name") ? item["name"].ToString() : string.Empty;
			// Both dates are cast, so the deserializer must already have produced DateTime values
			// for these keys.
			entry.Creation = item.ContainsKey("creationdate") ? (DateTime)item["creationdate"] : DateTime.MinValue;
			entry.Modification = item.ContainsKey("modificationdate") ? (DateTime)item["modificationdate"] : DateTime.MinValue;

			return entry;
		}
	}
}
