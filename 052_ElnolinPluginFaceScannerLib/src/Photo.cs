using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Ellemex.Framework.MediaLibrary;
using File = Ellemex.Framework.MediaLibrary.File;

namespace Elnolin.Plugin.FaceScannerLib
{
    /// <summary>
    /// Photo entity with its media library file and detected face entities.
    /// </summary>
    public class Photo
    {
        #region Fields(4)

        private string photoPath;
        /// <summary>
        /// MaxValue marks a value not loaded yet. MinValue means there is no entity.
        /// </summary>
        private DateTime modificationTime = DateTime.MaxValue;

        #endregion Fields

        #region Constructors(2)

        /// <summary>
        /// Initializes a new instance of the <see cref="Photo" /> class.
        /// </summary>
        public Photo()
        {
            IsCanceled = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Photo" /> class from another photo.
        /// </summary>
        /// <param name="other">The other photo.</param>
        public Photo(Photo other)
        {
            if (other != null)
            {
                PhotoKey = other.PhotoKey;
                PhotoEntity = other.PhotoEntity;
                FaceDetectId = other.FaceDetectId;
                IsCanceled = other.IsCanceled;
            }
        }

        #endregion Constructors

        #region Properties(6)

        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        /// <value>
        /// The key.
        /// </value>
        public long PhotoKey { get; set; }

        /// <summary>
        /// Gets or sets the photo file.
        /// </summary>
        /// <value>
        /// The photo file.
        /// </value>
        public File PhotoEntity { get; set; }

        /// <summary>
        /// Gets the modification time.
        /// </summary>
        /// <value>
        /// The modification time.
        /// </value>
        public DateTime ModificationTime
        {
            get
            {
                // Loaded once through the library dispatcher, then cached.
                if (modificationTime == DateTime.MaxValue)
                {
                    if (PhotoEntity != null)
                    {
                        TaskDispatcher.LibraryAdapter.Invoke(new Action<MediaLibrary>(
                            mediaLibrary =>
                            {
                                modificationTime = PhotoEntity.FileModificationTime;
                            }), DispatcherPriority.Normal);
                    }
                    else
                    {
                        // MinValue makes the detect worker treat the photo as unusable.
                        modificationTime = DateTime.MinValue;
                    }
                }

                return modificationTime;
            }
        }

        /// <summary>
        /// Gets or sets the face detect information.
        /// </summary>
        /// <value>
        /// The state of the detect.
        /// </value>
        public int FaceDetectId { get; set; }

        /// <summary>
        /// Gets the photo path.
        /// </summary>
        /// <value>The photo path.</value>
        public string PhotoPath
        {
            get
            {
                // Built once from drive, folder, file name and extension. Without an entity it is
                // an empty string, which also caches.
                if (photoPath == null)
                {
                    TaskDispatcher.LibraryAdapter.Invoke(new Action<MediaLibrary>(
                        mediaLibrary =>
                        {
                            if (PhotoEntity != null)
                            {
                                photoPath = PhotoEntity.Folder.Drive.DriveName + PhotoEntity.Folder.FolderName + PhotoEntity.FileName + PhotoEntity.Extension;
                            }
                            else
                            {
                                photoPath = string.Empty;
                            }
                        }), DispatcherPriority.Normal);
                }

                return photoPath;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is canceled.
        /// </summary>
        /// <value><c>true</c> if this instance is canceled; otherwise, <c>false</c>.</value>
        public bool IsCanceled { get; set; }

        /// <summary>
        /// Gets or sets the face entities of the photo.
        /// </summary>
        /// <value>The face entities.</value>
        public IEnumerable<Ellemex.Framework.MediaLibrary.Face> FaceEntity { get; set; }

        #endregion Properties
    }
}
