/*
 * Event data that names a SourceItem, set at construction and writable afterwards.
 */
using System;

namespace SelleVan.Editing
{
    internal class LinkageItemChangedEventArgs : EventArgs
    {
        public LinkageItemChangedEventArgs(SourceItem sourceItem)
        {
            SourceItem = sourceItem;
        }

        public SourceItem SourceItem { get; set; }
    }
}
