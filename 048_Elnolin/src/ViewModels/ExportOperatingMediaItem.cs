using Ellemex.DeviceManagerLibrary;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.DeviceOperations;
using Elnolin.Sdk.ViewModels;
using System;
using System.Linq;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// ExportOperatingMediaItems is the ViewModel for export.
    /// </summary>
    public class ExportOperatingMediaItem : IOperatingMediaItem
    {
        #region Private fields

        /// <summary>
        /// Backing field for ResultFile; null means the result is taken to be the source Uri.
        /// </summary>
        private Uri resultFile;
        // MHA-54507 Show failed, successful and skipped result in tooltip when user instructs to delete
        private static readonly ItemResult[] FailedReasons = { ItemResult.FailedByIO, ItemResult.FailedByNameConflict, ItemResult.FailedBySourceNotExist };
        /// <summary>
        /// Result is classified by membership in these arrays; a Result found in none of them is
        /// neither failed, successful nor skipped.
        /// </summary>
        private static readonly ItemResult[] SuccessReasons = { ItemResult.SuccessWithAddingFile, ItemResult.SuccessWithoutAddingFile };
        private static readonly ItemResult[] SkippedReasons = { ItemResult.SkippedByDuplicated };
        private bool isDisplayResult = true;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportOperatingMediaItem" /> class.
        /// </summary>
        /// <param name="mediaItem">IUIMediaItem which need to be import.</param>
        public ExportOperatingMediaItem(IUIMediaItem mediaItem)
        {
            // The media item must not be null; Initialize reads its members directly.
            this.Initialize(mediaItem);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportOperatingMediaItem" /> class.
        /// </summary>
        /// <param name="fileUri">An Uri which refer to the file's Uri.</param>
        /// <param name="mediaItem">IUIMediaItem which need to be import.</param>
        public ExportOperatingMediaItem(Uri fileUri, IUIMediaItem mediaItem)
        {
            this.Initialize(mediaItem);
            // Set after Initialize so this Uri replaces the one copied from the media item.
            this.Uri = fileUri;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportOperatingMediaItem" /> class.
        /// </summary>
        /// <param name="fileUri">
        /// A Uri.
        /// </param>
        /// <param name="fileEntity">
        /// A File.
        /// </param>
        public ExportOperatingMediaItem(Uri fileUri, File fileEntity)
        {
            this.Uri = fileUri;
            // With a null file entity only the Uri is set; names, size and kind keep their
            // defaults, so FileSize counts as 0 in the export space sum.
            if (fileEntity != null)
            {
                this.FileEntity = fileEntity;
                this.RawFileName = fileEntity.FileName;
                this.FileName = this.RawFileName.TryUnescapeDataString();
                this.Extension = fileEntity.Extension;
                this.FileCreationTime = fileEntity.FileCreationTime;
                this.FileModificationTime = fileEntity.FileModificationTime;
                this.FileSize = fileEntity.FileSize;
                this.MediaKind = fileEntity.MediaKind;
            }
        }

        #region IMediaItem & IOperatingMediaItem Members

        private void Initialize(IUIMediaItem mediaItem)
        {
            this.Uri = mediaItem.Uri;
            // The name is stored escaped and FileName unescapes it again, so RawFileName is the
            // data-string escaped form, e.g. "a b.jpg" becomes "a%20b.jpg".
            this.RawFileName = Uri.EscapeDataString(mediaItem.FileName);
            this.FileName = this.RawFileName.TryUnescapeDataString();
            this.Extension = mediaItem.Extension;
            this.FileCreationTime = mediaItem.FileCreationTime;
            this.FileModificationTime = mediaItem.FileModificationTime;
            this.FileSize = mediaItem.FileSize;
            this.MediaKind = mediaItem.MediaKind;
            // Wraps the UI item with its small thumbnail for display in progress and result views.
            this.MediaItem = new GenericMediaItem(mediaItem, mediaItem.SmallThumbnail);
        }

        /// <summary>
        /// Gets the Uri of the media item.
        /// </summary>
        public Uri Uri { get; private set; }

        /// <summary>
        /// File record mapped to the item in the library archive.
        /// </summary>
        public File FileEntity { get; set; }

        /// <summary>
        /// UX element, that contains visual representation of the operating item.
        /// </summary>
        public IUIMediaItem MediaItem { get; set; }

        /// <summary>
        /// Gets the MediaKind of the media item.
        /// </summary>
        public MediaKind MediaKind { get; private set; }

        /// <summary>
        /// Gets the CreateTime of the media item file.
        /// </summary>
        public DateTime FileCreationTime { get; private set; }

        /// <summary>
        /// Gets the ModifyTime of the media file.
        /// </summary>
        public DateTime FileModificationTime { get; private set; }

        /// <summary>
        /// Gets the size of the media item file.
        /// </summary>
        public long FileSize { get; private set; }

        /// <summary>
        /// Gets the raw file name of the media item.
        /// </summary>
        public string RawFileName { get; private set; }

        /// <summary>
        /// Gets the file name of the media item.
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// Gets the file extension of the media item.
        /// </summary>
        public string Extension { get; private set; }

        /// <summary>
        /// Getter-only with no initializer, so FileId is always null for this type; Device below is
        /// likewise always null.
        /// </summary>
        public string FileId
        {
            get;
        }

        public bool FileIdDuplicated { get; set; }

        public DeviceItem Device
        {
            get;
        }

        public TranscoderInfo TranscoderInfo { get; set; }
        public TranscodingResult TranscodingResult { get; set; }

        public ItemResult Result { get; set; }

        /// <summary>
        /// Reading ResultFile never returns null: when unset or set to null it falls back to Uri
        /// and caches that value. StartExport sets it to null, so later reads yield the source Uri.
        /// </summary>
        public Uri ResultFile
        {
            get
            {
                if (this.resultFile == null)
                {
                    this.resultFile = this.Uri;
                }

                return resultFile;
            }
            set
            {
                this.resultFile = value;
            }
        }

        public Uri SkippedFile { get; set; }

        public bool IsFailed
        {
            get
            {
                return Array.Exists(FailedReasons, item => item == this.Result);
            }
        }

        public bool IsSuccess
        {
            get
            {
                return Array.Exists(SuccessReasons, item => item == this.Result);
            }
        }

        public bool IsSkipped
        {
            get
            {
                return Array.Exists(SkippedReasons, item => item == this.Result);
            }
        }

        public bool IsDisplayResult
        {
            get
            {
                return this.isDisplayResult;
            }
            set
            {
                // Changed only on a different value, but no change notification is raised.
                if (this.isDisplayResult != value)
                {
                    this.isDisplayResult = value;
                }
            }
        }

        public string TargetPath { get; set; }

        // This FKFile refers to the (ID in local database) of this exporting file
        public long FKFile { get; set; }

        // This FKSource refers to the (ID in local database) of the file that is converted from. 
        // When it is a copy file, this FKSource is zero.
        public long FKSource { get; set;}

        // This FKTarget refers to the (ID in local database) of converting target of this exporting file.
        public long FKTarget {get; set;}

        // This flag is to identify whether this file is deleted. If a file is deleted, then its status will not be updated in local database.
        public bool IsDeleted { get; set; }
        #endregion


        public void UpdateMediaKind(bool useBasicProvider)
        {
            try
            {
                // The basic provider is used when asked; either provider is built from Uri, and
                // any failure leaves MediaKind unchanged and is only traced.
                BasicMetadataProvider metadata = useBasicProvider ? BasicMetadataProvider.Create(this.Uri) : MetadataProvider.Create(this.Uri);
                this.MediaKind = metadata.MediaKind;
            }
            catch (Exception ex)
            {
                Ellemex.Framework.MediaLibrary.Helper.MHStackTrace.Instance.Trace(ex);
            }
        }

    }
}
