using System;
using SelleVan.Assets.Interface;

namespace SelleVan.Editing
{
    /// <summary>
    /// A media library finished restoring the files of a project.
    /// </summary>
    public class LibraryDeserializeArgs : EventArgs
    {
        public LibraryDeserializeArgs(LibraryId libraryId, Guid requestId)
        {
            LibraryId = libraryId;
            RequestId = requestId;
        }

        public LibraryId LibraryId { get; private set; }

        public Guid RequestId { get; private set; }
    }
}
