using System;
using System.Collections.Generic;
using SelleVan.Editing.Interface;

namespace SelleVan.Editing
{
    /// <summary>
    /// A project finished loading: the error, if any, and the files it concerns.
    /// </summary>
    public class EditingLoadedEventArgs : EventArgs
    {
        public EditingLoadedEventArgs(LoadError error, IList<string> files)
        {
            Error = error;
            Files = files;
        }

        public LoadError Error { get; private set; }

        public IList<string> Files { get; private set; }
    }
}
