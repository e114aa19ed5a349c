/*
 * Keeps per-face data in two catalogs keyed by face name: one holds fir buffers, the other holds
 * thumbnails. A single shared instance creates each catalog lazily under a reader/writer lock, and
 * that lock is created with a fixed name. Adding or deleting a face sets a shared
 * thumbnail-changed flag. UpdateThumbnailCatalog reads that flag, drops the cached thumbnail
 * catalog so it is reopened, and clears the flag. AutoReadLock and AutoWriteLock wrap entering and
 * leaving that lock for use in a using block, and DeferFlush brackets a batch of catalog writes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmBasics.Helper;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.Helper;

namespace Elnolin.Plugin.FaceScannerLib
{
    public class FaceThumbnailProvider : IDisposable
    {
        private const string firName = "face.fir2";
        private const string thumbnailName = "face.thumb2";

        private static readonly FaceThumbnailProvider instance;

        /// <summary>
        /// Dispose sets this field to null. Readers copy it into a local before the null check, so
        /// a concurrent Dispose cannot null it between the check and its use.
        /// </summary>
        private NamedMultiReaderSingleWriter rwlock;

        static FaceThumbnailProvider()
        {
            instance = new FaceThumbnailProvider();
        }

        private FaceThumbnailProvider()
        {
            rwlock = new NamedMultiReaderSingleWriter("FaceThumbnailProvider", false);
        }

        ~FaceThumbnailProvider()
        {
            Dispose(false);
        }

        public static FaceThumbnailProvider Instance
        {
            get { return instance; }
        }

        private Catalog _firCatalog;
        private Catalog FirCatalog
        {
            get
            {
                // This is a double check. The outer test avoids taking the write lock on every
                // access, and the inner test stops two threads from each creating a catalog. After
                // Dispose the lock is null, so nothing is created and null is returned. If the
                // lock was already disposed, AutoWriteLock holds nothing and the body runs
                // unguarded.
                if (_firCatalog == null)
                {
                    var lk = rwlock;
                    if (lk != null)
                    {
                        using (new AutoWriteLock(lk))
                        {
                            if (_firCatalog == null)
                            {
                                _firCatalog = new Catalog(firName);
                            }
                        }
                    }
                }
                return _firCatalog;
            }
        }

        private Catalog _thumbnailCatalog;
        private Catalog ThumbnailCatalog
        {
            get
            {
                // Uses the same double-checked creation as FirCatalog. After
                // UpdateThumbnailCatalog has cleared the field, the next access opens a new
                // thumbnail catalog.
                if (_thumbnailCatalog == null)
                {
                    var lk = rwlock;
                    if (lk != null)
                    {
                        using (new AutoWriteLock(lk))
                        {
                            if (_thumbnailCatalog == null)
                            {
                                _thumbnailCatalog = new Catalog(thumbnailName);
                            }
                        }
                    }
                }
                return _thumbnailCatalog;
            }
        }


        public void UpdateThumbnailCatalog()
        {
            // Only the thumbnail catalog is reset here; the fir catalog stays cached. The flag is
            // cleared even when the lock is already gone and nothing was disposed.
            if (DataSharedHelper.Instance.IsThumbnailChanged)
            {
                var lk = rwlock;
                if (lk != null)
                {
                    using (new AutoWriteLock(lk))
                    {
                        if (_thumbnailCatalog != null)
                        {
                            _thumbnailCatalog.Dispose();
                            _thumbnailCatalog = null;
                        }
                    }
                }
                DataSharedHelper.Instance.OnThumbnailChanged(false);
            }
        }

        /// <summary>
        /// Returns null when no catalog is available; otherwise it returns whatever the catalog's
        /// GetBuffer gives for this name.
        /// </summary>
        public byte[] GetFir(string faceName)
        {
            Catalog firCatalog = FirCatalog;
            if (firCatalog == null)
            {
                return null;
            }

            return firCatalog.GetBuffer(faceName);
        }

        public Stream GetThumbnailStream(string faceName)
        {
            Catalog thumbnailCatalog = ThumbnailCatalog;
            if (thumbnailCatalog == null)
            {
                return null;
            }

            // A missing entry yields null rather than an empty stream, so callers must test for
            // null.
            byte[] buffer = thumbnailCatalog.GetBuffer(faceName);
            if (buffer == null)
            {
                return null;
            }

            return new MemoryStream(buffer);
        }

        /// <summary>
        /// The fir update runs before the thumbnail update, and the method returns false at the
        /// first update that fails. If fir succeeds and the thumbnail then fails, the fir entry
        /// stays written. A null stream or an unavailable catalog skips its step. In that case the
        /// method still returns true and still sets the changed flag.
        /// </summary>
        public bool AddFaceStream(string faceName, Stream faceThumbnailStream, Stream faceFirStream = null)
        {
            if (faceFirStream != null)
            {
                Catalog firCatalog = FirCatalog;
                if (firCatalog != null)
                {
                    if (!firCatalog.UpdateStream(faceName, faceFirStream))
                    {
                        return false;
                    }
                }
            }

            if (faceThumbnailStream != null)
            {
                Catalog thumbnailCatalog = ThumbnailCatalog;
                if (thumbnailCatalog != null)
                {
                    if (!thumbnailCatalog.UpdateStream(faceName, faceThumbnailStream))
                    {
                        return false;
                    }
                }
            }

            DataSharedHelper.Instance.OnThumbnailChanged(true);
            return true;
        }

        public IEnumerable<string> GetDeletedFaceNames(IEnumerable<string> allFaceNames)
        {
            Catalog firCatalog = FirCatalog;
            Catalog thumbnailCatalog = ThumbnailCatalog;
            if (thumbnailCatalog == null || firCatalog == null || allFaceNames == null)
            {
                return new string[] { };
            }

            // One set is built and passed to both catalogs. Union removes names that both catalogs
            // report: thumbnail {a,b} and fir {b,c} give {a,b,c}. The union is evaluated lazily
            // when the result is enumerated.
            var faceNameSet = new HashSet<string>(allFaceNames);

            return thumbnailCatalog.GetDeletedFaceNames(faceNameSet).
                Union(firCatalog.GetDeletedFaceNames(faceNameSet));
        }

        public IEnumerable<string> GetLostFaceNames(IEnumerable<KeyValuePair<string, bool>> allFaceNames)
        {
            Catalog firCatalog = FirCatalog;
            Catalog thumbnailCatalog = ThumbnailCatalog;
            if (thumbnailCatalog == null || firCatalog == null || allFaceNames == null)
            {
                return new string[] { };
            }

            // The thumbnail catalog checks every name, but the fir catalog checks only names whose
            // value is false. For example, {(a,true),(b,false)} sends [a,b] to the thumbnail
            // catalog and [b] to the fir catalog, and the union removes any name reported by both.
            return thumbnailCatalog.GetLostFaceNames(allFaceNames.Select(item => item.Key).ToList()).
                Union(firCatalog.GetLostFaceNames(allFaceNames.Where(item => !item.Value).Select(item => item.Key)).ToList());
        }

        /// <summary>
        /// Throws when the name is null, and returns quietly when either catalog is unavailable.
        /// Otherwise it deletes the name from both catalogs and sets the changed flag.
        /// </summary>
        public void DeleteFaceStream(string faceName)
        {
            if (faceName == null)
            {
                throw new ArgumentNullException("faceName");
            }

            Catalog firCatalog = FirCatalog;
            Catalog thumbnailCatalog = ThumbnailCatalog;
            if (thumbnailCatalog == null || firCatalog == null)
            {
                return;
            }

            firCatalog.DeleteStream(faceName);
            thumbnailCatalog.DeleteStream(faceName);
            DataSharedHelper.Instance.OnThumbnailChanged(true);
        }

        /// <summary>
        /// Enters defer mode on both catalogs and returns a handle whose Dispose leaves it. The
        /// catalogs are captured in locals, so the handle leaves the same instances it entered,
        /// even if UpdateThumbnailCatalog has since replaced the cached thumbnail catalog.
        /// </summary>
        public IDisposable DeferFlush()
        {
            Catalog firCatalog = FirCatalog;
            if (firCatalog != null)
            {
                firCatalog.EnterDeferFlush();
            }

            Catalog thumbnailCatalog = ThumbnailCatalog;
            if (thumbnailCatalog != null)
            {
                thumbnailCatalog.EnterDeferFlush();
            }

            return new DeferRefreshHelper(() =>
            {
                if (firCatalog != null)
                {
                    firCatalog.LeaveDeferFlush();
                }
                if (thumbnailCatalog != null)
                {
                    thumbnailCatalog.LeaveDeferFlush();
                }
            });
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The finalizer also reaches this method with disposing false, and that path does the
            // same work.
            DataSharedHelper.Close();

            var lk = rwlock;
            // The field is nulled before the catalogs are disposed. The lazy getters then see no
            // lock and do not recreate a catalog once disposal has started.
            rwlock = null;
            if (lk != null)
            {
                using (new AutoWriteLock(lk))
                {
                    if (_firCatalog != null)
                    {
                        _firCatalog.Dispose();
                        _firCatalog = null;
                    }
                    if (_thumbnailCatalog != null)
                    {
                        _thumbnailCatalog.Dispose();
                        _thumbnailCatalog = null;
                    }
                }
                lk.Dispose();
            }

        }

        /// <summary>
        /// Runs the stored action on each call to Dispose, with no guard against a second call.
        /// </summary>
        class DeferRefreshHelper : IDisposable
        {
            private Action action;
            public DeferRefreshHelper(Action deferAction)
            {
                action = deferAction;
            }

            public void Dispose()
            {
                action();
                GC.SuppressFinalize(this);
            }
        }
    }

    /// <summary>
    /// Enters a reader slot in the constructor. The lock is stored only after EnterReader returns,
    /// so Dispose leaves only a slot it actually entered. A disposed lock makes
    /// ObjectDisposedException be swallowed, which leaves this guard holding nothing.
    /// </summary>
    public class AutoReadLock : IDisposable
    {
        private NamedMultiReaderSingleWriter rwlock;

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "lk")]
        public AutoReadLock(NamedMultiReaderSingleWriter lk)
        {
            try
            {
                if (lk != null)
                {
                    lk.EnterReader();
                    this.rwlock = lk;
                }
            }
            catch (ObjectDisposedException) { }
        }

        ~AutoReadLock()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// When reached from the finalizer, this calls ObjectNotDisposedError instead of leaving
        /// the reader slot.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.rwlock != null)
                {
                    this.rwlock.LeaveReader();
                }

            }
            else
            {
                this.ObjectNotDisposedError();
            }
        }
    }

    /// <summary>
    /// This is the writer counterpart of AutoReadLock. The catalog getters, UpdateThumbnailCatalog
    /// and Dispose above use it.
    /// </summary>
    public class AutoWriteLock : IDisposable
    {
        private NamedMultiReaderSingleWriter rwlock;

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "lk")]
        public AutoWriteLock(NamedMultiReaderSingleWriter lk)
        {
            try
            {
                if (lk != null)
                {
                    lk.EnterWriter();
                    this.rwlock = lk;
                }
            }
            catch (ObjectDisposedException) { }
        }

        ~AutoWriteLock()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// When reached from the finalizer, this calls ObjectNotDisposedError instead of releasing
        /// the writer lock.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.rwlock != null)
                {
                    this.rwlock.LeaveWriter();
                }

            }
            else
            {
                this.ObjectNotDisposedError();
            }
        }
    }
}
