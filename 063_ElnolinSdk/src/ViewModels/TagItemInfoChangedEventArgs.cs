using System.Collections.Generic;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// A change of the "Tags" item information: which files and tags it concerns and how.
    /// </summary>
    public class TagItemInfoChangedEventArgs : ItemInfoChangedEventArgs
    {
        public TagItemInfoChangedEventArgs()
        {
            MediaInfoField = "Tags";
            FileKeys = new long[0];
            TagNames = new string[0];
        }

        public TagItemInfoChanged Changed { get; set; }

        public IEnumerable<long> FileKeys { get; set; }

        public IEnumerable<string> TagNames { get; set; }
    }
}
