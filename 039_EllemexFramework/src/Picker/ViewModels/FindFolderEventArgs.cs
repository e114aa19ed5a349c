/*
 * Event data carrying a fixed URI, plus settable Folder and UnmatchedPart values for handlers to
 * fill in.
 */
using System;

namespace Ellemex.Framework.Picker.ViewModels
{
    internal class FindFolderEventArgs : EventArgs
    {
        public Uri Uri { get; private set; }
        public String UnmatchedPart { get; set; }
        public FolderItemViewModel Folder { get; set; }

        public FindFolderEventArgs(Uri uri)
        {
            Uri = uri;
        }
    }
}
