using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Microsoft.Graph;

using Ellemex.Framework.MediaLibrary;

namespace Ellemex.FileScannerLib
{
    /// <summary>
    /// Represent OneDrive folder item. 
    /// </summary>
    /// <remarks>Contains download path and item file ulrs.</remarks>
    internal class OneDriveFolder
    {
        /// <summary>gets or sets root download path.</summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode",
            Justification = "This property is public for future implementations")]
        public string FolderPath { get; set; }

        /// <summary>
        /// Display name of folder (not represent String.Empty because for embended UI useage)!
        /// </summary>
        public string FolderName { get; set; }

        /// <summary>
        /// Folder entity in Local library.
        /// </summary>
        [CanBeNull]
        public Folder FolderEntity { get; set; }

        /// <summary>
        /// Enumerates all folder files.
        /// </summary>
        public IList<OneDriveFile> Files
        {
            get { return this.files; }
        }

        /// <summary>
        /// Created once and never replaced, so callers add files to this same list.
        /// </summary>
        private IList<OneDriveFile> files = new List<OneDriveFile>();
    }

    /// <summary>
    /// Provide data for <see cref="Microsoft.Graph.DriveItem"/>.
    /// </summary>
    internal class OneDriveFile
    {
        /// <summary>gets or sets the <see cref="DriveItem"/> object.</summary>
        public DriveItem DriveItem { get; set; }

        /// <summary>
        /// Gets or sets file entity in Local library.
        /// </summary>
        public Ellemex.Framework.MediaLibrary.File FileEntity { get; set; }
    }
}
