/*
 * Decides whether a media object's thumbnails exist and are current, builds an extraction request
 * from the global metadata store, runs the extraction, and writes the outcome back as metadata.
 * GetExtractThumbnailInvokeData reads stored metadata, resolves the source URI through the path
 * mapper, and collects media kind, media type and video rotation. It also creates the target
 * folders. ExtractThumbnail runs the extraction in another process or in this one, then maps the
 * result to a flag. StoreMetadata marks each written thumbnail and saves the poisoned state and
 * modification time. Each step ORs its progress into the GtnpCourse value passed by ref.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Security;
using Ellemex.Framework.Oops;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmBasics.Extensions;
using Ellemex.Framework.SmmBasics.Helper;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Framework.Toolkit;
using NMDataServicesLib;

namespace Ellemex.Framework.GlobalThumbnailProvider
{
    /// <summary>
    /// Base for classes, that are able to extract thumbnails in background
    /// </summary>
    public abstract class ThumbnailProviderBase
    {
        #region Consts

        /// <summary>
        /// Prefix of the exception message thrown by GetFileUri(IMediaPath) when a media path
        /// yields no URI.
        /// </summary>
        internal const string cannotFindUriPrefixMessage = "Cannot find uri for media path:";

        #endregion

        #region Constructors

        protected ThumbnailProviderBase()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Resolves object ids to media paths and back. IsThumbnailExisting and GetFileUri use it
        /// without a null check, so it must be assigned before they run.
        /// </summary>
        public IObjectIdPathMapper PathMapper
        {
            get { return pathMapper; }
            set { pathMapper = value; }
        }

        /// <summary>
        /// GetExtractThumbnailInvokeData reads metadata from this store. StoreMetadataForAllThumbs
        /// writes to it when the update mode is Normal.
        /// </summary>
        internal IGlobalMetadataStore Gmds
        {
            get { return gmds; }
            set { gmds = value; }
        }

        /// <summary>
        /// Receives stores for every update mode other than Normal, and is the target of
        /// ForceGmdsUpdate.
        /// </summary>
        internal IGlobalMetadataStoreWriter GmdsWriter
        {
            get { return gmdsWriter; }
            set { gmdsWriter = value; }
        }

		/// <summary>
		/// Returns PropertyKey for given thumbnail size.
		/// </summary>
		/// <param name="size">Enumeration of thumbnail sizes.</param>
		/// <returns> Returns null, when size is illegal. </returns>
        public IPropertyKey GetThumbnailPropertyKey(ThumbnailSize size)
        {
            // Starts as null, so any size that matches none of the three cases returns null.
            IPropertyKey key = null;
            switch (size)
            {
                case ThumbnailSize.Large:
                    key = largeThumbnailPropertyKey;
                    break;
                case ThumbnailSize.Small:
                    key = smallThumbnailPropertyKey;
                    break;
                case ThumbnailSize.Mini:
                    key = miniThumbnailPropertyKey;
                    break;
            }
            return key;
        }

        /// <summary>
        /// Has no backing field: the imported value is kept in the static OutOfProcess settings, so
        /// every instance reads the same value.
        /// </summary>
        [Import("SmmConfiguration.EllemexApplicationId")]
        public int EllemexApplicationId
        {
            get { return OutOfProcess.EllemexApplicationIdAsInt; }
            set { OutOfProcess.EllemexApplicationIdAsInt = value; }
        }

        /// <summary>
        /// Stored as an int in OutOfProcess and cast back to the enum when read.
        /// </summary>
        [Import("SmmConfiguration.PolicyParameters")]
        public PolicyParameters PolicyParameters
        {
            get { return (PolicyParameters)OutOfProcess.PolicyParameters; }
            set { OutOfProcess.PolicyParameters = (int)value; }
        }

        #endregion

		/// <summary>
		/// Must return true, if the thumbnail is already existing, and
		/// the source file is unchanged.
		/// </summary>
		/// <param name="sourceId"></param>
		/// <param name="size"></param>
		/// <param name="fileModificationTime">
		/// Time of source file modificayion as stored in CDXA container.
		/// </param>
		/// <param name="thumbMediaPath"></param>
		/// <param name="key"></param>
		/// <returns></returns>
        public abstract bool IsThumbnailAlreadyExtracted(IMediaObjectId sourceId,
                                                         ThumbnailSize size,
                                                         DateTime fileModificationTime,
                                                         out IMediaPath thumbMediaPath,
                                                         out IPropertyKey key, ref GtnpCourse course);

        /// <summary>
        /// Calls the overload that returns ExtractionResultData and keeps only its
        /// ExtractionResult.
        /// </summary>
        internal static ExtractionResult
            ExtractThumbnail(ExtractThumbnailInvokeData invokeData,
                             ThumbnailExtraction thumbnailExtractionMode, ref GtnpCourse course)
        {
            return ExtractThumbnail(invokeData, thumbnailExtractionMode, ref course, true).ExtractionResult;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031")]
        internal static ExtractionResultData ExtractThumbnail(ExtractThumbnailInvokeData invokeData,
                                                              ThumbnailExtraction thumbnailExtractionMode,
                                                              ref GtnpCourse course, bool dummy)
        {
            // Starts as Poisoned, so an exception that is not recognised as a sharing violation
            // ends as a failure.
            ExtractionResultData result = new ExtractionResultData();
            result.ExtractionResult = ExtractionResult.Poisoned;
            // The course flag is set before the try, so it is recorded even when extraction
            // throws.
            course |= GtnpCourse.ExtractThumbnail;

            try
            {
                // With the Normal flag, ExtractThumbnailImpl runs through
                // OutOfProcess.Default.Invoke. Otherwise ThumbnailExtractor runs directly in this
                // process.
                if (thumbnailExtractionMode.HasFlag(ThumbnailExtraction.Normal))
                {
                    course |= GtnpCourse.ExtractThumbnailOop;
                    result =
                        OutOfProcess.Default.Invoke<ExtractThumbnailInvokeData, ExtractionResultData>(
                             data => ExtractThumbnailImpl(data), invokeData);
                }
                else
                {
                    result = ThumbnailExtractor.ExtractThumbnail(invokeData);
                }
            }
            catch (Exception ex)
            {
                // A null invokeData is logged as "???" rather than throwing inside the handler.
                Logger.ErrorFormat(
                                       "ThumbnailProvider.ExtractThumbnail() failed.\nSource File: {0}\nTargetException:\n{1}",
                                       invokeData != null ? invokeData.SourceUri : "???", ex);
                // A sharing violation is detected either in the exception chain or by reopening
                // the source. It turns the result into NoAccess instead of Poisoned.
                if (IsUsedByOtherProcessException(ex)
                    || IsFileUsedByOtherProcess(invokeData))
                {
                    result.ExtractionResult = ExtractionResult.NoAccess;
                }
            }
            // This switch is outside the try, so an unexpected result value throws
            // ThumbnailProviderException to the caller rather than being logged.
            switch (result.ExtractionResult)
            {
                case ExtractionResult.Ok:
                    course |= GtnpCourse.ExtractOk;
                    break;
                case ExtractionResult.NoAccess:
                    course |= GtnpCourse.ExtractNoAccess;
                    break;
                case ExtractionResult.Poisoned:
                    course |= GtnpCourse.ExtractFail;
                    break;
                default:
                    throw new ThumbnailProviderException("Unknown ExtractionResult");
            }

            return result;
        }

        /// <summary>
        /// Static delegate target handed to the out-of-process invoker. It does the same call as
        /// the in-process branch.
        /// </summary>
        private static ExtractionResultData ExtractThumbnailImpl(ExtractThumbnailInvokeData invokeData)
        {
            return ThumbnailExtractor.ExtractThumbnail(invokeData);
        }

        /// <summary>
        /// Probes the source by opening it for reading and releasing it at once. Returns true only
        /// when that open fails with a sharing-violation exception. A null invokeData or an
        /// unparsable URI throws inside the first try and gives false.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static bool IsFileUsedByOtherProcess(
            ExtractThumbnailInvokeData invokeData)
        {
            bool fileUsedByOtherProcess = false;
            Uri fileUri = null;

            try
            {
                fileUri = new Uri(invokeData.SourceUri);
            }
            catch (Exception)
            {
                return fileUsedByOtherProcess;
            }

            // Local file URIs are opened with File.Open. Any other URI is opened as a stream
            // through UriAccessFactory and wrapped in ComStreamAdapter. The empty using blocks
            // exist only to open and release.
            if (fileUri.IsFile)
            {
                try
                {
                    using (File.Open(fileUri.LocalPath, FileMode.Open, FileAccess.Read))
                    {
                    }
                }
                catch (Exception ex)
                {
                    if (IsUsedByOtherProcessException(ex))
                    {
                        fileUsedByOtherProcess = true;
                    }
                }
            }
            else
            {
                try
                {
                    using (ComStreamAdapter stream =
                        new ComStreamAdapter(UriAccessFactory
                                                 .OpenUriAs<INMDSCreateStream>(fileUri).
                                                 CreateStream()))
                    {
                    }
                }
                catch (Exception ex)
                {
                    if (IsUsedByOtherProcessException(ex))
                    {
                        fileUsedByOtherProcess = true;
                    }
                }
            }

            return fileUsedByOtherProcess;
        }

        /// <summary>
        /// For an IOException or FileLoadException with a non-empty message, the message text alone
        /// decides, and inner exceptions are not checked. Any other exception is judged by
        /// recursing into its InnerException. Example: a general Exception wrapping an IOException
        /// whose message contains the phrase returns true. An IOException with a different message
        /// returns false at once.
        /// </summary>
        internal static bool IsUsedByOtherProcessException(Exception ex)
        {
            bool isUsedByOtherProcessException = false;

            if (ex is IOException || ex is FileLoadException)
            {
                if (!string.IsNullOrEmpty(ex.Message))
                {
                    if (ex.Message.Contains("because it is being used by another process"))
                        isUsedByOtherProcessException = true;
                    return isUsedByOtherProcessException;
                }
            }

            if (ex.InnerException != null)
            {
                isUsedByOtherProcessException = IsUsedByOtherProcessException(ex.InnerException);
            }

            return isUsedByOtherProcessException;
        }

        /// <summary>
        /// Checks if a thumbnail is existing and up to date.
        /// Does not check NoThumbnail / NoThumbnailOther properties
        /// </summary>
        /// <param name="sourceFile"></param>
        /// <param name="size"></param>
        /// <param name="fileModificationTimeUtc"></param>
        /// <returns></returns>
        public bool IsThumbnailExisting(IMediaPath sourceFile, ThumbnailSize size,
                                        DateTime fileModificationTimeUtc)
        {
            // Null and directory paths are rejected before any store access.
            if (sourceFile == null)
            {
                throw new ArgumentNullException("sourceFile");
            }
            if (sourceFile.IsDirectory)
            {
                throw new ArgumentException("Must be not a directory", "sourceFile");
            }
            // Only a Local time is converted. Utc and Unspecified values pass through unchanged,
            // so an Unspecified time is treated as UTC.
            if (DateTimeKind.Local == fileModificationTimeUtc.Kind)
            {
                fileModificationTimeUtc = fileModificationTimeUtc.ToUniversalTime();
            }

            // Maps the path to an object id and defers the decision to the subclass. The course
            // collected there is discarded.
            MediaObjectId id = pathMapper.GetObjectId(sourceFile);
            IPropertyKey key = null;
            IMediaPath thumbMediaPath;
            GtnpCourse course = GtnpCourse.Undefined;
            return IsThumbnailAlreadyExtracted(id, size, fileModificationTimeUtc, out thumbMediaPath, out key, ref course);
        }

        /// <summary>
        /// Single-size form. It wraps the one target as a local file path, or as a null file when
        /// no thumbnail path is given, then calls the list-based overload.
        /// </summary>
        internal virtual ExtractThumbnailInvokeData GetExtractThumbnailInvokeData(
            MediaObjectId sourceId, DateTime fileModificationTime, IMediaPath thumbMediaPath,
            ThumbnailSize size, out IObjectMetadata metadata, ref GtnpCourse course)
        {
            List<ThumbnailFileAndSize> fas = new List<ThumbnailFileAndSize>();
            if (thumbMediaPath != null)
            {
                // GetFileUri throws ThumbnailProviderException if the thumbnail path has no URI.
                fas.Add(new ThumbnailFileAndSize(GetFileUri(thumbMediaPath).LocalPath, size));
            }
            else
            {
                fas.Add(new ThumbnailFileAndSize(null, size));
            }
            return GetExtractThumbnailInvokeData(sourceId, fileModificationTime, fas, out metadata, ref course);
        }
        internal ExtractThumbnailInvokeData GetExtractThumbnailInvokeData(
            IMediaObjectId sourceId, DateTime fileModificationTime, List<ThumbnailFileAndSize> fas,
            out IObjectMetadata metadata, ref GtnpCourse course)
        {
            // The id is cast with as. The store lookup, GetFileUri and LongHash all use the cast
            // value.
            MediaObjectId id = sourceId as MediaObjectId;
            // Requests only the properties in helpfulProperties: the UPnP class, media type,
            // stream type and rotation.
            metadata = gmds.GetMetadata(id, fileModificationTime, new List<IPropertyKey>(helpfulProperties));
            // With no stored metadata, an empty container is used. Extraction then goes ahead and
            // the media kind stays None.
            if (metadata == null)
            {
                metadata = gmds.CreateEmptyObjectMetadata();
            }
            else if (metadata.ExtractionInfo.IsPoisoned && metadata.ExtractionInfo.FileModificationTime == fileModificationTime)
            {
                // An object poisoned at exactly this modification time is skipped and null is
                // returned. If the source has a different modification time, extraction is tried
                // again.
                course |= GtnpCourse.UnchangedPoisened;
                return null;
            }

            // Null means the path mapper found no path for the id. A path without a URI throws
            // instead.
            Uri fileUri = GetFileUri(id);
            if (fileUri == null)
            {
                course |= GtnpCourse.FileUriIsNull;
                return null;
            }
            string fileName = fileUri.AbsoluteUri;
            MediaKind mediaKind = MediaKind.None;
			// The media kind comes from the UPnP class string. The switch only records course
			// flags, and the kind stays None when the property is absent.
			if (metadata.GeneralMetadata.HasProperty(upnpMediaClassKey))
            {
				mediaKind = UPnPMediaClassToMediaKindConverter.Convert(metadata.GeneralMetadata.GetString(upnpMediaClassKey));
                switch (mediaKind)
                {
                    case MediaKind.None:
                        course |= GtnpCourse.MediaKindUndefined;
                        break;
                    case MediaKind.Picture:
                        course |= GtnpCourse.MediaKindPicture;
                        break;
                    case MediaKind.Video:
                        course |= GtnpCourse.MediaKindVideo;
                        break;
                    case MediaKind.Music:
                        course |= GtnpCourse.MediaKindMusic;
                        break;
                    default:
                        course |= GtnpCourse.MediaKindOther;
                        break;
                }
            }
            // Null when the stored metadata has no media type.
            string mediaType = metadata.GeneralMetadata.HasProperty(mediaTypeKey)
                                    ? metadata.GeneralMetadata.GetString(mediaTypeKey)
                                    : null;

            // video rotation handling
            double cdxaRotation = 0.0;
            // Only video objects are scanned. Every VIDEO stream carrying a rotation overwrites
            // cdxaRotation, so the last such stream wins. The cast expects the stored value to be
            // a boxed double.
            if (mediaKind == MediaKind.Video)
            {
                for (int i = 0, count = metadata.StreamCount; i < count; ++i)
                {
                    IPropertyContainer streamPC = metadata.GetStreamMetadata(i);
                    string streamType =
                        streamPC.TryGetObject(PropertyKeyFactory.Create(PredefinedPropertyKey.StreamType)) as string;
                    if (!streamType.IsNullOrEmpty() && streamType.Equals("VIDEO", StringComparison.OrdinalIgnoreCase))
                    {
                        object rotateAsObject = streamPC.TryGetObject(PropertyKeyFactory.Create(ExtendedPropertyKey.VideoRotation));
                        if (rotateAsObject != null)
                        {
                            cdxaRotation = (double) rotateAsObject;
                        }
                    }
                }
            }

            ExtractThumbnailInvokeData invokeData =
                new ExtractThumbnailInvokeData(fileName, mediaKind, mediaType, id.LongHash, cdxaRotation);

            // Target folders are created before extraction so the extractor can write the files.
            // Entries with a null file are skipped.
            foreach (var ff in fas)
            {
                if (ff.ThumbnailFile != null)
                {
                    CreateDirectory(ff.ThumbnailFile);
                }
            }

            invokeData.FilesAndSizes = fas;
            return invokeData;
        }

        /// <summary>
        /// Creates every missing folder on the path. Directory.CreateDirectory does nothing if the
        /// folder already exists.
        /// </summary>
        internal static void CreateDirectory(string fileName)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
        }

        /// <summary>
        /// Returns null when the mapper has no path for the id. A PathMapperException is rethrown
        /// as ThumbnailProviderException with the id in the message.
        /// </summary>
        protected Uri GetFileUri(MediaObjectId sourceId)
        {
            try
            {
                IMediaPath sourcePath = pathMapper.GetPathToObject(sourceId);
                if (sourcePath == null)
                {
                    return null;
                }
                return GetFileUri(sourcePath);
            }
            catch (PathMapperException ex)
            {
                throw new ThumbnailProviderException(
                    string.Format(CultureInfo.InvariantCulture,
                                  "Can not GetFileUri({0}), PathMapperException occurred.",
                                  sourceId != null ? sourceId.ToString() : "null"), ex);
            }
        }

        /// <summary>
        /// Throws rather than returning null. The message includes the media path and a debug dump
        /// of its volume to help trace unmapped volumes.
        /// </summary>
        internal static Uri GetFileUri(IMediaPath mediaPath)
        {
            Uri fileUri = mediaPath.FindUri();
            if (fileUri == null)
            {
                throw new ThumbnailProviderException(string.Format(
                    CultureInfo.InvariantCulture, "{0} {1}", cannotFindUriPrefixMessage,
                    mediaPath) + "\nVolumeDescriptor:" + DebugHelper.DebugString(mediaPath.Volume));
            }
            return fileUri;
        }

        /// <summary>
        /// Marks each thumbnail that is a FixedDiskMediaPath, has a property key and exists on
        /// disk. Other paths are skipped. Afterwards the metadata is stored once for the whole
        /// object.
        /// </summary>
        internal void StoreMetadata(bool poisoned, List<IMediaPath> thumbPaths, 
            IObjectMetadata metadata, 
            DateTime fileModificationTime,
            MediaObjectId sourceId, GmdsUpdate updateMode)
        {
            // Update metadata for existing thumbnails
            for (int i = 0, n = thumbPaths.Count; i < n; ++i)
            {
                FixedDiskMediaPath fdmp = thumbPaths[i] as FixedDiskMediaPath;
                if (fdmp != null
                    && fdmp.PropertyKey != null
                    && fdmp.IsExisting())
                {
                    StoreMetadataForOneThumb(thumbPaths[i].FindUri().LocalPath,
                                             fileModificationTime,
                                             metadata,
                                             fdmp.PropertyKey);
                }
            }
            StoreMetadataForAllThumbs(sourceId, metadata, poisoned, fileModificationTime, updateMode);
        }

        /// <summary>
        /// Forwards to the writer's ForceUpdate. Being virtual, subclasses can replace this.
        /// </summary>
        public virtual void ForceGmdsUpdate()
        {
            gmdsWriter.ForceUpdate();
        }

        /// <summary>
        /// Stamps the thumbnail file with the source's modification time. IsThumbnailCurrent
        /// expects a current thumbnail's time to equal that value.
        /// </summary>
        internal static void StoreMetadataForOneThumb(string thumbnailFileName, 
                                                      DateTime fileModificationTime,
                                                      IObjectMetadata metadata,
                                                      IPropertyKey key)
        {
            // this is for local files
            if (!string.IsNullOrEmpty(thumbnailFileName))
            {
                thumbnailFileName.SafeSetLastWriteTimeUtc(
                    fileModificationTime);
            }
            // The property value is an empty string. The key's presence and its Replaced source
            // type are what mark the thumbnail as stored.
            metadata.GeneralMetadata.SetString(key, string.Empty);
            metadata.ExtractionInfo.SetPropertySourceType(key, PropertySource.Replaced);
        }

        internal void StoreMetadataForAllThumbs(MediaObjectId sourceId,
                                                IObjectMetadata metadata, bool poisoned,
                                                DateTime fileModificationTime, GmdsUpdate updateMode)
        {
            // Poisoned state and modification time are saved together.
            // GetExtractThumbnailInvokeData skips a source only when both show it unchanged and
            // poisoned.
            metadata.ExtractionInfo.IsPoisoned = poisoned;

            metadata.ExtractionInfo.FileModificationTime = fileModificationTime;

            // Normal mode stores through gmds; every other mode stores through gmdsWriter.
            if (updateMode == GmdsUpdate.Normal)
                gmds.Store(sourceId, metadata);
            else
                gmdsWriter.Store(sourceId, metadata);
        }

        /// <summary>
        /// With the Extract flag set, the thumbnail counts as current. Otherwise it counts as
        /// current only on an exact match or within one second (exclusive) of an offset in
        /// plusMinusSeconds. Example: a difference of 3600.5 s lies in (3599, 3601) and gives
        /// current plus the PMS flag. A difference of 0.5 s or 1 s matches nothing. The return
        /// value reads the accumulated course, so a ThumbnailIsCurrent flag set earlier also yields
        /// true.
        /// </summary>
        internal bool IsThumbnailCurrent(IThumbnailQuery query, DateTime thumbModificationTime)
        {
            if (query.ExtractionMode.HasFlag(ThumbnailExtraction.Extract))
            {
                query.Course |= GtnpCourse.ThumbnailIsCurrent;
                return true;
            }

            TimeSpan diff = thumbModificationTime - query.FileModificationTimeUtc;
            if (diff.TotalSeconds == 0)
            {
                query.Course |= GtnpCourse.ThumbnailIsCurrent;
            }
            else
            {
                foreach (double pms in plusMinusSeconds)
                {
					// One second offset to PMS is due to stange device EOP's time zone
					// PTX8240 reports differnet last write times on the same thumb
                    if (diff.TotalSeconds > pms - 1 && diff.TotalSeconds < pms + 1)
                    {
                        query.Course |= GtnpCourse.ThumbnailWasCurrentPMS | GtnpCourse.ThumbnailIsCurrent;
                        break;
                    }
                }
            }
            return (query.Course).HasFlag(GtnpCourse.ThumbnailIsCurrent);
        }

        #region Data Members

        private IGlobalMetadataStore gmds;
        private IObjectIdPathMapper pathMapper;
        private IGlobalMetadataStoreWriter gmdsWriter;

        private static readonly IPropertyKey upnpMediaClassKey = PropertyKeyFactory.Create(PredefinedPropertyKey.UPnPClass);

        /// <summary>
        /// Offsets in seconds: plus or minus one hour and plus or minus two hours.
        /// </summary>
        private double[] plusMinusSeconds = new[] { 3600.0, -3600.0, 7200.0, -7200.0 };
        private static readonly IPropertyKey mediaTypeKey = PropertyKeyFactory.Create(PredefinedPropertyKey.MediaType);
        private static readonly IPropertyKey rotateKey = PropertyKeyFactory.Create(ExtendedPropertyKey.VideoRotation);
        private static readonly IPropertyKey streamTypeKey = PropertyKeyFactory.Create(PredefinedPropertyKey.StreamType);
        /// <summary>
        /// The property list handed to the store, so only these values are loaded for an extraction
        /// request.
        /// </summary>
        private static readonly IPropertyKey[] helpfulProperties = new[] { upnpMediaClassKey, mediaTypeKey, streamTypeKey, rotateKey };

        #region Keys for GUI
        /// <summary>
        /// Custom keys returned by GetThumbnailPropertyKey for the large, small and mini sizes.
        /// </summary>
        private static readonly IPropertyKey largeThumbnailPropertyKey = PropertyKeyFactory.CreateFromCustomKey(".thul");
        private static readonly IPropertyKey smallThumbnailPropertyKey = PropertyKeyFactory.CreateFromCustomKey(".thus");
        private static readonly IPropertyKey miniThumbnailPropertyKey = PropertyKeyFactory.CreateFromCustomKey(".thum");
        #endregion
        #endregion
    }
}
