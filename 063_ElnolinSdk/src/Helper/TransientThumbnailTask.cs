using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Gets the thumbnail of a file that is not in the library (e.g. an item of an external
    /// playlist) from the global thumbnail provider, on the library's task scheduler. After
    /// completion <see cref="Thumbnail"/> holds the image, or null when there is none.
    /// </summary>
    public sealed class TransientThumbnailTask : Task
    {
        private readonly Uri uri;
        private readonly IObjectIdPathMapper pathMapper;
        private readonly IGlobalThumbnailProvider thumbnailProvider;

        private TransientThumbnailTask(Uri uri, TaskPriority priority, IObjectIdPathMapper pathMapper, IGlobalThumbnailProvider thumbnailProvider)
            : base(priority)
        {
            this.uri = uri;
            this.pathMapper = pathMapper;
            this.thumbnailProvider = thumbnailProvider;
        }

        public ImageSource Thumbnail { get; private set; }

        /// <summary>
        /// A task for a local file of a media kind that has pictures; null for anything else or when
        /// the thumbnail components are not there.
        /// </summary>
        public static TransientThumbnailTask Create(Uri uri, MediaKind mediaKind, int priority)
        {
            if (uri == null || !uri.IsAbsoluteUri || !uri.IsFile || mediaKind == MediaKind.None)
            {
                return null;
            }

            var pathMapper = SmmComponents.PathMapper;
            var thumbnailProvider = SmmComponents.GlobalThumbnailProvider;
            if (pathMapper == null || thumbnailProvider == null)
            {
                return null;
            }

            return new TransientThumbnailTask(uri, (TaskPriority)priority, pathMapper, thumbnailProvider);
        }

        protected override bool ProcessChunk()
        {
            try
            {
                var objectId = pathMapper.GetObjectId(new MediaPath(uri, false));
                var thumbnailPath = thumbnailProvider.GetThumbnail(objectId, ThumbnailSize.Small, File.GetLastWriteTimeUtc(uri.LocalPath), GmdsUpdate.Immediate, ThumbnailExtraction.Immediate);
                var thumbnailUri = thumbnailPath == null ? null : thumbnailPath.FindUri();
                if (thumbnailUri != null && File.Exists(thumbnailUri.LocalPath))
                {
                    var image = new BitmapImage();
                    image.BeginInit();
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.UriSource = thumbnailUri;
                    image.EndInit();
                    image.Freeze();
                    Thumbnail = image;
                }
            }
            catch (SmmException)
            {
                Thumbnail = null;
            }
            catch (IOException)
            {
                Thumbnail = null;
            }

            return false;
        }
    }
}
