using System.Collections.Generic;
using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Ellemex.Framework.MediaLibrary.FolderManagement
{
    /// <summary>
    /// Represents the information about a scanned folder.
    /// </summary>
    public interface IIndexedFolder
    {
        /// <summary>
        /// Drive object of the index folder.
        /// </summary>
        Drive Drive { get; }
        /// <summary>
        /// Returns the MediaKinds which the media library scanned for the indexed folder. This is used for logging 
        /// purposes. For the actual filtering of indexed MediaInformation always reference the MediaLibraryService.
        /// </summary>
        IEnumerable<MediaKind> ScannedMediaKinds { get; }
    }
}
