/*
 * Represents a still image in the library as a FileAsset whose size comes from its ImageFormat and
 * whose thumbnail is loaded lazily from the image file itself. Clone goes through the copy
 * constructor, which gives the copy its own ImageFormat built from the source's.
 */
using System;
using System.Windows.Media.Imaging;
using SelleVan.Assets.Interface;
using SelleVan.Common;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// A picture of the library; its thumbnail is the picture itself.
    /// </summary>
    public class PictureFile : FileAsset
    {
        public PictureFile(string fileName)
            : base(MediaTypes.Image, fileName)
        {
            ImageFormat = new ImageFormat();
        }

        public PictureFile(PictureFile pictureFile)
            : base(pictureFile)
        {
            ImageFormat = new ImageFormat(pictureFile.ImageFormat);
        }

        public ImageFormat ImageFormat { get; internal set; }

        public int Width
        {
            get { return ImageFormat.Width; }
        }

        public int Height
        {
            get { return ImageFormat.Height; }
        }

        public override void LoadThumbnail()
        {
            // Loads only once, and only when a path is known. If opening the file throws, the
            // exception is traced and ThumbnailSource stays null, so a later call tries again.
            if (ThumbnailSource == null && FullName != null)
            {
                try
                {
                    ThumbnailSource = new FrameSource(FullName);
                }
                catch (Exception ex)
                {
                    NVTrace.ExceptionOutput(ex);
                }
            }
        }

        public override object Clone()
        {
            return new PictureFile(this);
        }

        public override FavoriteData GetDataForSave()
        {
            FavoriteData data = base.GetDataForSave();
            data.Type = FavoriteType.Picture;
            // A picture has no time range, so its saved favorite always has mark in and mark out
            // set to 0.
            data.MarkIn = 0;
            data.MarkOut = 0;
            return data;
        }
    }
}
