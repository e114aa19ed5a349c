/*
 * Supplies thumbnail and image strings for HTML content, plus a thumbnail-change flag.
 */
using System.Collections.Generic;

namespace Elnolin.Sdk.Controls
{
	public interface IHTMLResourceProvider
	{
		bool IsThumbnailChanged
		{
			get;
		}

		string GetThumbnail(IEnumerable<int> keys);

		string GetImage(string path);
	}
}
