using System;
using System.Collections.Generic;
using System.IO;
using Ellemex.Library;
using Ellemex.MediaLibrary;
using Elnolin.Sdk;

namespace Elnolin.Helper
{
    /// <summary>
    /// The edits made to one picture. The edits added are applied to the picture's file when the history is disposed;
    /// before the file is first changed, its original is kept in the library's history folder.
    /// </summary>
    public sealed class ImageEditHistory : IDisposable
    {
        private readonly List<ImageEditOperation> operations = new List<ImageEditOperation>();

        public ImageEditHistory(IUIMediaItem mediaItem)
        {
            if (mediaItem == null)
            {
                throw new ArgumentNullException(nameof(mediaItem));
            }

            MediaItem = mediaItem;
        }

        /// <summary>
        /// The picture whose file the edits are applied to.
        /// </summary>
        public IUIMediaItem MediaItem { get; set; }

        public void Add(ImageEditOperation operation)
        {
            if (operation == null)
            {
                throw new ArgumentNullException(nameof(operation));
            }

            operations.Add(operation);
        }

        /// <summary>
        /// Applies the edits added to the picture's file (nothing when there are none).
        /// </summary>
        public void Apply()
        {
            if (operations.Count == 0 || MediaItem == null || MediaItem.Uri == null || !MediaItem.Uri.IsFile)
            {
                operations.Clear();
                return;
            }

            string path = MediaItem.Uri.LocalPath;
            KeepOriginal(path);
            string editedPath = path + ".edit";
            using (var image = new ImageManager(path))
            {
                foreach (var operation in operations)
                {
                    image.Apply(operation);
                }

                using (var edited = image.Export(image.OriginalFormat))
                using (var target = File.Create(editedPath))
                {
                    edited.CopyTo(target);
                }
            }

            File.Copy(editedPath, path, true);
            File.Delete(editedPath);
            operations.Clear();
        }

        public void Dispose()
        {
            Apply();
        }

        /// <summary>
        /// Copies the file into the library's history folder unless an original of it is kept there already.
        /// </summary>
        private static void KeepOriginal(string path)
        {
            var historyFolder = MediaLibraryAdapter.Instance.GetHistoryRootFolder();
            if (string.IsNullOrEmpty(historyFolder))
            {
                return;
            }

            var name = CryptoHelper.CreateSha1Hash(path.ToUpperInvariant()) + Path.GetExtension(path);
            var original = Path.Combine(historyFolder, name);
            if (!File.Exists(original))
            {
                Directory.CreateDirectory(historyFolder);
                File.Copy(path, original);
            }
        }
    }
}
