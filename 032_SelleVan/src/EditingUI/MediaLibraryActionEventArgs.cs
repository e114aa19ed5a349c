using System;
using System.Collections.Generic;

namespace SelleVan.EditingUI
{
    public class MediaLibraryActionEventArgs : EventArgs
    {
        public MediaLibraryActionEventArgs(MediaLibraryAction action, IList<string> files)
        {
            Action = action;
            Files = files;
        }

        public MediaLibraryAction Action { get; private set; }

        public IList<string> Files { get; private set; }
    }
}
