// Stand-in for the operations of ImageProcessLib: each one changes the bitmap as the engine's
// operation of the same name does.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ImageProcessLib
{
    internal abstract class ImageOperationBase : INMImageOperation
    {
        public abstract Bitmap Apply(Bitmap source);
    }

    internal class ResizeOperation : ImageOperationBase, INMImageOperationResize
    {
        public bool KeepAspectRatio { get; set; }
        public tagSIZE Resolution { get; set; }
        public bool CropToAspectRatio { get; set; }
        public ImageProcess_ResizeMode ResizeMode { get; set; }

        public override Bitmap Apply(Bitmap source)
        {
            var target = Resolution;
            var sourceRect = new Rectangle(0, 0, source.Width, source.Height);
            int width = target.cx, height = target.cy;

            if (KeepAspectRatio && ResizeMode == ImageProcess_ResizeMode.ImageProcess_ResizeMode_Fit)
            {
                double targetAspect = (double)target.cx / target.cy;
                double sourceAspect = (double)source.Width / source.Height;
                if (CropToAspectRatio)
                {
                    // Cut the middle of the source to the target's aspect ratio.
                    if (sourceAspect > targetAspect)
                    {
                        int w = (int)Math.Round(source.Height * targetAspect);
                        sourceRect = new Rectangle((source.Width - w) / 2, 0, w, source.Height);
                    }
                    else
                    {
                        int h = (int)Math.Round(source.Width / targetAspect);
                        sourceRect = new Rectangle(0, (source.Height - h) / 2, source.Width, h);
                    }
                }
                else if (sourceAspect > targetAspect)
                {
                    height = Math.Max(1, (int)Math.Round(target.cx / sourceAspect));
                }
                else
                {
                    width = Math.Max(1, (int)Math.Round(target.cy * sourceAspect));
                }
            }

            var result = new Bitmap(width, height);
            using (var g = Graphics.FromImage(result))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(source, new Rectangle(0, 0, width, height), sourceRect, GraphicsUnit.Pixel);
            }
            return result;
        }
    }

    internal class OrientationOperation : ImageOperationBase, INMImageOperationOrientation
    {
        private const int OrientationTag = 0x0112;

        public bool AutoOrientation { get; set; }
        public bool Lossless { get; set; }

        public override Bitmap Apply(Bitmap source)
        {
            if (!AutoOrientation || Array.IndexOf(source.PropertyIdList, OrientationTag) < 0)
                return source;

            var result = new Bitmap(source);
            switch (source.GetPropertyItem(OrientationTag).Value[0])
            {
                case 2: result.RotateFlip(RotateFlipType.RotateNoneFlipX); break;
                case 3: result.RotateFlip(RotateFlipType.Rotate180FlipNone); break;
                case 4: result.RotateFlip(RotateFlipType.Rotate180FlipX); break;
                case 5: result.RotateFlip(RotateFlipType.Rotate90FlipX); break;
                case 6: result.RotateFlip(RotateFlipType.Rotate90FlipNone); break;
                case 7: result.RotateFlip(RotateFlipType.Rotate270FlipX); break;
                case 8: result.RotateFlip(RotateFlipType.Rotate270FlipNone); break;
            }
            return result;
        }
    }

    internal class RotateFlipOperation : ImageOperationBase, INMImageOperationRotateFlip
    {
        public double RotateDegree { get; set; }

        public override Bitmap Apply(Bitmap source)
        {
            // Counter-clockwise quarter turns.
            int quarters = ((int)Math.Round(RotateDegree / (Math.PI / 2)) % 4 + 4) % 4;
            var result = new Bitmap(source);
            switch (quarters)
            {
                case 1: result.RotateFlip(RotateFlipType.Rotate270FlipNone); break;
                case 2: result.RotateFlip(RotateFlipType.Rotate180FlipNone); break;
                case 3: result.RotateFlip(RotateFlipType.Rotate90FlipNone); break;
            }
            return result;
        }
    }
}
