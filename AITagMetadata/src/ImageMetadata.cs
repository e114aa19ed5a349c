using System.Collections.Generic;

namespace AITagMetadata
{
    /// <summary>
    /// The metadata of one image that the tagger edits: its keywords.
    /// </summary>
    public class ImageMetadata
    {
        public ImageMetadata(IEnumerable<string> keywords)
        {
            Keywords = new List<string>(keywords);
        }

        /// <summary>The keywords in file order; changes are written by the adapter's Save.</summary>
        public IList<string> Keywords { get; private set; }
    }
}
