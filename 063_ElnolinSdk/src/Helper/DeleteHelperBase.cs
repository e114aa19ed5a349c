/*
 * Deletes media items by filtering them down to online items with file URIs, collecting their
 * local paths and passing the paths with the active window and the caller's toRecycle flag to
 * RecycleBin.Recycle. The public methods forward to protected methods, so a subclass can override
 * DeleteItemsInternal while MoveToRecycleBin still does the path collection. A single shared
 * instance is created in the static constructor. The file also holds a probe that reports whether
 * a file is held open, and a serializable list of long keys.
 */
using Ellemex.MediaLibrary;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.IO;

namespace Elnolin.Sdk.Helper
{
    public class DeleteHelperBase
    {
        static DeleteHelperBase()
        {
            Instance = new DeleteHelperBase();
        }

        public static DeleteHelperBase Instance{get; private set;}

        public bool DeleteItem(IUIMediaItem mediaItem, bool toRecycle)
        {
            return DeleteItemInternal(mediaItem, toRecycle);
        }

		public bool DeleteItems(IEnumerable<IUIMediaItem> items, bool toRecycle)
		{
			return DeleteItemsInternal(items, toRecycle);
		}

        #region protected Methods

        /// <exception cref="System.ArgumentNullException">Thrown when one or more required arguments are null.</exception>
        protected bool DeleteItemInternal(IUIMediaItem mediaItem, bool toRecycle)
        {
            if (mediaItem == null)
            {
                throw new System.ArgumentNullException("mediaItem");
            }
            // Wrapping the item in a one-element array sends it through the same filtering as a
            // batch.
            return DeleteItemsInternal(new[] { mediaItem }, toRecycle);
        }

        /// <exception cref="System.ArgumentNullException">Thrown when one or more required arguments are null.</exception>
        protected virtual bool DeleteItemsInternal(IEnumerable<IUIMediaItem> items, 
            bool toRecycle)
        {
            if (items == null)
            {
                throw new System.ArgumentNullException("items");
            }

            // This query is lazy, so it runs again on each Any call and when MoveToRecycleBin
            // enumerates it.
            var nonOfflineItems = items.Where(item => !item.IsFileOffline);
            // An empty input, or one where every item is offline, returns false without calling
            // the recycle bin.
            if (!nonOfflineItems.Any())
                return false;

            // Uri.IsFile is true only for file-scheme URIs, so an http item is dropped here.
            IEnumerable<IUIMediaItem> itemsWithAbsolutePath = nonOfflineItems.Where(item => item.Uri.IsFile);
            // The && operator short-circuits, so MoveToRecycleBin is not called when no file item
            // remains.
            return itemsWithAbsolutePath.Any() && MoveToRecycleBin(itemsWithAbsolutePath, toRecycle);
        }

        protected static bool MoveToRecycleBin(IEnumerable<IUIMediaItem> mediaItems, 
            bool toRecycle)
        {
            if (mediaItems == null)
            {
                Trace.TraceWarning("null collection cannot be recycled!");
                return false;
            }

            var files = new List<string>();
            // Null items, null URIs and empty paths are skipped with a warning, so one bad item
            // does not stop the batch.
            foreach (var mediaItem in mediaItems)
            {
                if (mediaItem == null)
                {
                    Trace.TraceWarning("null item cannot be recycled!");
                    continue;
                }
                var itemUri = mediaItem.Uri;
                if (itemUri == null)
                {
                    Trace.TraceWarning("Item with null Uri cannot be recycled!");
                    continue;
                }
                var localPath = itemUri.LocalPath;
                if (string.IsNullOrEmpty(localPath)) 
                {
                    Trace.TraceWarning("Item with null/empty path cannot be recycled!");
                    continue;
                }
                files.Add(localPath);
            }
            var activeWindow = Application.Current.FindActiveWindow();
            // The list may be empty if every item was skipped, and it is still passed on.
            return RecycleBin.Recycle(files, activeWindow, toRecycle);
        }
        #endregion

        public static bool IsFileOpened(string file)
        {
            try
            {
                // Open sharing means an IOException mostly signals that another process holds the
                // file exclusively.
                using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Write | FileShare.Delete))
                {
                    fs.ReadByte();
                }
            }
            catch (FileNotFoundException)
            {
                return false;
            }
            catch (IOException)
            {
                return true; //file in use
            }
            return false; //file exists
        }
    }

    [Serializable]
    public class FileKeyList
    {
        public IEnumerable<long> Keys 
        {
            get 
            {
                return fileKeys;
            }
        }

        public void Add(long key) 
        {
            fileKeys.Add(key);
        }

        public bool Empty 
        {
            get
            {
                return !fileKeys.Any();
            }
        }

        /// <summary>
        /// Empty is true until the first Add call.
        /// </summary>
        private List<long> fileKeys = new List<long>();
    }
    }
