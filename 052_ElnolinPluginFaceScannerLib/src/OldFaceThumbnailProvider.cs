/*
 * Gives read access to thumbnails in the older face.thumb catalog under the face root folder. The
 * static constructor builds the single instance. The Catalog is opened on first use and closed on
 * dispose, both under a named write lock.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Resources;
using System.Windows.Threading;
using Ellemex.Framework.SmmBasics;
using Ellemex.Library.Extensions;
using Ellemex.Framework.SmmBasics.Helper;
using System.Windows.Media.Effects;
using Elnolin.Sdk.Helper;
using Ellemex.MediaLibrary;
using System.Diagnostics.CodeAnalysis;
using Medialib;
using Ellemex.Framework.MediaLibrary.Helper;

namespace Elnolin.Plugin.FaceScannerLib
{
    public class OldFaceThumbnailProvider : IDisposable
    {
        private static readonly OldFaceThumbnailProvider oldInstance;
        private NamedMultiReaderSingleWriter rwlock;
        /// <summary>
        /// Passed to Catalog, which opens face.thumb and face.thumbcat in the face root folder.
        /// </summary>
        private const string oldThumbnailName = "face.thumb";
        private Catalog _thumbnailCatalog;
        static OldFaceThumbnailProvider()
        {
            OldFaceThumbnailProvider.oldInstance = new OldFaceThumbnailProvider();
        }
        private OldFaceThumbnailProvider()
        {
            this.rwlock = new NamedMultiReaderSingleWriter("OldFaceThumbnailProvider", false);
        }
        ~OldFaceThumbnailProvider()
        {
            Dispose(false);
        }
        public static OldFaceThumbnailProvider OldInstance
        {
            get
            {
                return OldFaceThumbnailProvider.oldInstance;
            }
        }
        /// <summary>
        /// Double-checked creation: the outer test skips the lock once the catalog exists, and the
        /// inner test stops callers that waited on the lock from each creating one. After Dispose
        /// clears rwlock, this returns null if no catalog was created.
        /// </summary>
        private Catalog ThumbnailCatalog
        {
            get
            {
                if (this._thumbnailCatalog == null)
                {
                    NamedMultiReaderSingleWriter lockObj = rwlock;
                    if (lockObj != null)
                    {
                        using (new AutoWriteLock(lockObj))
                        {
                            if (this._thumbnailCatalog == null)
                            {
                                this._thumbnailCatalog = new Catalog(OldFaceThumbnailProvider.oldThumbnailName);
                            }
                        }
                    }
                }
                return this._thumbnailCatalog;
            }
        }
        /// <summary>
        /// Returns the stored bytes wrapped in a new MemoryStream, or null if the catalog is
        /// unavailable or holds no data for faceName.
        /// </summary>
        public Stream GetThumbnailStream(string faceName)
        {
            var catalog = ThumbnailCatalog;
            if (catalog == null)
            {
                return null;
            }
            var buf = catalog.GetBuffer(faceName);
            if (buf == null)
            {
                return null;
            }
            return new MemoryStream(buf);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Runs the same steps from Dispose and from the finalizer, since disposing is not tested.
        /// It calls DataSharedHelper.Close and clears rwlock, so ThumbnailCatalog stops creating
        /// catalogs. It then disposes the catalog under the write lock and disposes the lock last.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            DataSharedHelper.Close();
            NamedMultiReaderSingleWriter lockObj = rwlock;
            this.rwlock = null;
            if (lockObj != null)
            {
                using (new AutoWriteLock(lockObj))
                {
                    if (this._thumbnailCatalog != null)
                    {
                        this._thumbnailCatalog.Dispose();
                        this._thumbnailCatalog = null;
                    }
                }
                lockObj.Dispose();
            }
        }

    }
}
