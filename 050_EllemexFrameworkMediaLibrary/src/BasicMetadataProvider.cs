namespace Ellemex.Framework.MediaLibrary
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using Ellemex.Framework.MediaLibrary.Helper;
    using Ellemex.Framework.Oops;
    using Ellemex.Framework.SmmBasics;
    using Ellemex.Framework.SmmContracts;
    using Ellemex.Framework.SmmContracts.MediaLibrary;
    using Ellemex.Framework.SmmBasics.Extensions;

    [Serializable]
    public class BasicMetadataProvider
    {
        #region Properties

        /// <summary>
        /// item uri getter, note 
        /// it won't be set from outside just the same my music
        /// has been designed
        /// </summary>
        public Uri ItemUri { get; protected set; }

        /// <summary>
        /// is folder getter
        /// </summary>
        public bool IsFolder { get; protected set; }

        /// <summary>
        /// gets the size of the file
        /// </summary>
        public Int64 FileSize { get; protected set; }

        /// <summary>
        /// gets the time the item has been creates
        /// </summary>
        public DateTime FileCreationTime { get; protected set; }

        /// <summary>
        /// gets the time the item has been modified
        /// </summary>
        public DateTime FileModificationTime { get; protected set; }

        ///  <summary>
        /// gets if an item is existing
        ///  </summary>
        public bool IsExisting { get; protected set; }

        /// <summary>
        /// gets the media kind of the item
        /// </summary>
        [MetadataIdentifier(new object[] { PredefinedPropertyKey.UPnPMetadataClass },
            ConverterType = typeof(Ellemex.Framework.SmmBasics.Helper.UPnPMediaClassToMediaKindConverter))]
        public MediaKind MediaKind { get; protected set; }

        #endregion

        #region Construction

        /// <summary>
        /// Creates a metadata provider for an item given by its uri
        /// </summary>
        /// <param name="itemUri">uri to an item to extract metadata for</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static BasicMetadataProvider Create(Uri itemUri)
        {
            using (Profiler.CreateSample("BasicMetadataProvider"))
            {
                try
                {
                    // The provider is built through OutOfProcess, so every failure there,
                    // including serialization of the result, lands in the catch below.
                    return OutOfProcess.Default.Invoke<Uri, BasicMetadataProvider>(InternalCreate, itemUri);
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                    // On failure the caller gets an empty provider (null ItemUri, IsExisting
                    // false, default times) rather than an exception.
                    return new BasicMetadataProvider();
                }
            }
        }

        private static BasicMetadataProvider InternalCreate(Uri itemUri)
        {
            return new BasicMetadataProvider(itemUri);
        }

        /// <summary>
        /// Protected constructor. Use the static factory <see cref="Create"/> to
        /// setup an instance of this type.
        /// </summary>
        protected BasicMetadataProvider()
        {
        }

        /// <summary>
        /// Protected constructor, used from the static factory <see cref="Create"/>
        /// </summary>
        /// <param name="itemUri">local item uri to setup metadata provider for</param>
        protected BasicMetadataProvider(Uri itemUri)
        {
            if (itemUri == null)
                throw new ArgumentNullException("itemUri");
            ItemUri = itemUri;
            // ItemUri must be set before this call, since the method returns at once on a null
            // ItemUri and CreateSample reads it.
            RetrieveBasicMetaData();

            if (itemUri.IsFile)
            {
                MediaKind = FileExtensions.GuessMediaKindByExtension(itemUri.LocalPath);
            }
            else
            {
                //==============================================
                // simply take the last section as the extension
                // and translate it into a media kind
                // this wont be 100% accurate but to get a gut feeling
                // for when it is not available it should be ok
                //==============================================
                int lastDot = itemUri.LocalPath.LastIndexOf(".", StringComparison.OrdinalIgnoreCase);
                // The extension keeps its leading dot, matching what the file branch passes; with
                // no dot an empty string is used. Example: "/a/b.jpg" gives ".jpg".
                string extension = lastDot >= 0 ? itemUri.LocalPath.Substring(lastDot, itemUri.LocalPath.Length - lastDot) : string.Empty;
                MediaKind = FileExtensions.GuessMediaKindByExtension(extension);
            }
        }

        /// <summary>
        /// Protected constructor, used from the static factory <see cref="Create"/>
        /// </summary>
        /// <param name="fileModificationTime">the local item's modification date</param>
        /// <param name="fileSize">the local item's file size</param>
        protected BasicMetadataProvider(DateTime fileModificationTime, long fileSize)
        {
            FileModificationTime = fileModificationTime;
            FileSize = fileSize;
        }
        #endregion

        #region Methods

        /// <summary>
        /// After having retrieved the metadata for an item the most basic metadata should be
        /// set at once for the item
        ///</summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void RetrieveBasicMetaData()
        {
            if (ItemUri == null)
                return;

            using (CreateSample("MetaDataProvider.RetrieveBasicMetaData"))
            {
                try
                {
                    if (ItemUri.IsFile)
                    {
                        var fileInfo = new FileInfo(ItemUri.LocalPath);
                        IsExisting = fileInfo.Exists || Directory.Exists(ItemUri.LocalPath);
                        // Attributes is read even when Exists is false; the outer catch then marks
                        // the item as not existing instead of failing the whole provider.
                        IsFolder = ((fileInfo.Attributes & FileAttributes.Directory) != 0);
                        FileSize = IsFolder ? 0 : fileInfo.Length;
                        FileCreationTime = fileInfo.SafeCreationTimeUtc();
                        FileModificationTime = fileInfo.SafeLastWriteTimeUtc();
                    }
                    else
                    {
                        var entryBasicInfo = UriAccessFactory.OpenUriAs<NMDataServicesLib.INMDSDirEntryBasicInfo> (ItemUri); 
                        // A non-file item counts as existing once the open returns, even if it
                        // yields null; only an exception below resets IsExisting to false.
                        IsExisting = true;
                        if (entryBasicInfo != null)
                        {
                            var attributes = entryBasicInfo.GetAttributes();
                            IsFolder = (((int)attributes & (int)NMDataServicesLib.NMDS_DIR_ENTRY_ATTRS.NMDS_DIR_ENTRY_ATTRS_DIRECTORY) != 0);
                            NMDataServicesLib.NMDSInt64 size = entryBasicInfo.GetFileSize();
                            // The size comes as two 32-bit halves; the low half is cast to uint so
                            // a set top bit is not sign-extended. Example: lHigh 1, lLow -1 gives
                            // 4294967296 + 4294967295 = 8589934591.
                            FileSize = (((long)size.lHigh << 32) + (uint)size.lLow);
                            NMDataServicesLib.NMDSTimeStamp createTimeStamp,
                                writeTimesStamp,
                                accessTimeStamp;
                            entryBasicInfo.GetFileTimes(out createTimeStamp,
                                out writeTimesStamp, out accessTimeStamp);
                            try
                            {
                                // Same high/low join as the size; an out-of-range time makes
                                // FromFileTimeUtc throw, and the catch leaves DateTime.MinValue so
                                // one bad stamp does not void the other facts.
                                FileCreationTime = DateTime.FromFileTimeUtc(((long)createTimeStamp.lHigh << 32) + ((uint)createTimeStamp.lLow));
                            }
                            catch (Exception ex)
                            {
                                //==============================================
                                // some items (e.g. photos from oneplus) seem to return crazy multi media info
                                // times which will result in DateTime.FromFileTimeUtc to throw an exception 
                                // (Value must represent a time between 1/1/1601 12am and 1/1/10000 12am. 
                                // see parameter: filetime. ). Instead of failing hard we simply dont 
                                // provide a time. See DAEMON-5201 for details.
                                //==============================================
                                FileCreationTime = DateTime.MinValue;
                                MHStackTrace.Instance.Trace(ex);
                            }

                            try
                            {
                                // Handled like the creation time: a bad write time falls back to
                                // DateTime.MinValue without affecting size, folder flag or
                                // creation time.
                                FileModificationTime = DateTime.FromFileTimeUtc(((long)writeTimesStamp.lHigh << 32) + ((uint)writeTimesStamp.lLow));
                            }
                            catch (Exception ex)
                            {
                                //==============================================
                                // some items (e.g. photos from oneplus) seem to return crazy multi media info
                                // times which will result in DateTime.FromFileTimeUtc to throw an exception 
                                // (Value must represent a time between 1/1/1601 12am and 1/1/10000 12am. 
                                // see parameter: filetime. ). Instead of failing hard we simply dont 
                                // provide a time. See DAEMON-5201 for details.
                                //==============================================
                                FileModificationTime = DateTime.MinValue;
                                MHStackTrace.Instance.Trace(ex);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any failure leaves the item reported as missing, with the fields set so far
                    // kept and the rest at their defaults.
                    IsExisting = false;
                    MHStackTrace.Instance.Trace(e);
                    return;
                }
            }
        }

        /// <summary>
        /// Creates a profiler sample, appending the item url's file extension to <paramref name="prefix"/>
        /// </summary>
        protected IDisposable CreateSample(string prefix)
        {
            // Non-file items share one profiler bucket; file items get one per upper-cased
            // extension, so ".jpg" and ".JPG" sample together.
            string extension = ItemUri.IsFile ? Path.GetExtension(ItemUri.LocalPath).ToUpperInvariant() : "UNKNOWN";
            return Profiler.CreateSample(prefix + extension);
        }
        #endregion
    }
}
