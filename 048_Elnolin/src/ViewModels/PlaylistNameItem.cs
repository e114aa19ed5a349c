using System;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// An entry of the import settings' collection-name list: the text shown (Label) and the name it
    /// gives (Value: the formatter's name, worked out when read; an entry without a formatter, such as
    /// an existing collection, gives its label).
    /// </summary>
    public class PlaylistNameItem
    {
        private readonly Func<string> formatter;

        public PlaylistNameItem(string label, Func<string> formatter)
        {
            this.Label = label ?? string.Empty;
            this.formatter = formatter;
        }

        public string Label { get; private set; }

        public string Value
        {
            get { return this.formatter != null ? this.formatter() ?? string.Empty : this.Label; }
        }

        /// <summary>
        /// The name the entry gives, which the import settings' list copies into its name box when the entry is clicked.
        /// </summary>
        public override string ToString()
        {
            return this.Value;
        }
    }
}
