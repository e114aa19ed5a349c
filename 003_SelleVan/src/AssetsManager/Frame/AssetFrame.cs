using System;
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;
using SelleVan.Assets.Interface;

namespace SelleVan.AssetsManager.Frame
{
    /// <summary>
    /// A request for one frame of an asset at a position and size; the frame manager fills it and
    /// raises RetrieveCompleted, or RetrieveFailed when no frame could be taken.
    /// </summary>
    public class AssetFrame
    {
        public AssetFrame(long position, Size thumbnailSize, Size imageSize)
        {
            Position = position;
            ThumbnailSize = thumbnailSize;
            ImageSize = imageSize;
        }

        public long Position { get; private set; }

        public Size ThumbnailSize { get; private set; }

        public Size ImageSize { get; private set; }

        public FrameSource FrameSource { get; private set; }

        public event EventHandler RetrieveCompleted;

        public event EventHandler RetrieveFailed;

        internal void Complete(BitmapSource bitmap)
        {
            EventHandler handler;
            if (bitmap == null)
            {
                handler = RetrieveFailed;
            }
            else
            {
                if (bitmap.CanFreeze && !bitmap.IsFrozen)
                {
                    bitmap.Freeze();
                }
                FrameSource = new FrameSource(bitmap, Position);
                handler = RetrieveCompleted;
            }
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Saves the bitmap as a JPEG file and returns it loaded from there.
        /// </summary>
        public static FrameSource TryCreateJPGFromBitmap(BitmapSource bitmap, string path)
        {
            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path))
            {
                encoder.Save(stream);
            }
            return new FrameSource(path);
        }
    }
}
