// Stand-in for the operations of ImageProcessLib: each one changes the bitmap as the engine's
// operation of the same name does.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ImageProcessLib
{
    internal abstract class ImageOperationBase : INMImageOperation
    {
        public abstract Bitmap Apply(Bitmap source);

        /// <summary>Applies an operation of this engine; one from elsewhere is refused.</summary>
        internal static Bitmap Run(INMImageOperation operation, Bitmap image)
        {
            var own = operation as ImageOperationBase;
            if (own == null)
                throw new ArgumentException("Not an operation of this engine.", "operation");
            return own.Apply(image);
        }
    }

    internal static class Rects
    {
        /// <summary>The rectangle inside the image; an empty one is the whole image.</summary>
        internal static Rectangle Clip(tagRECT rect, Size size)
        {
            var r = Rectangle.FromLTRB(rect.left, rect.top, rect.right, rect.bottom);
            r.Intersect(new Rectangle(Point.Empty, size));
            return r.Width > 0 && r.Height > 0 ? r : new Rectangle(Point.Empty, size);
        }
    }

    internal class CropOperation : ImageOperationBase, INMImageOperationCrop
    {
        public tagRECT Rect { get; set; }

        public override Bitmap Apply(Bitmap source)
        {
            var r = Rects.Clip(Rect, source.Size);
            return source.Clone(r, source.PixelFormat);
        }
    }

    internal class CropExtendOperation : ImageOperationBase, INMImageOperationCropExtend
    {
        public uint BackGroundColor { get; set; }
        public int left { get; set; }
        public int top { get; set; }
        public int right { get; set; }
        public int bottom { get; set; }

        public override Bitmap Apply(Bitmap source)
        {
            var result = new Bitmap(source.Width + left + right, source.Height + top + bottom, source.PixelFormat);
            using (var g = Graphics.FromImage(result))
            {
                g.Clear(Color.FromArgb(255, (int)(BackGroundColor >> 16) & 0xff, (int)(BackGroundColor >> 8) & 0xff, (int)BackGroundColor & 0xff));
                g.DrawImage(source, left, top, source.Width, source.Height);
            }
            return result;
        }
    }

    /// <summary>Limits the effects after it in a combination to its rectangle.</summary>
    internal class SelectionOperation : ImageOperationBase, INMImageOperationSelection
    {
        public tagRECT BoundingRect { get; set; }

        public override Bitmap Apply(Bitmap source)
        {
            return source;
        }
    }

    internal class CombinationOperation : ImageOperationBase, INMImageOperationCombination
    {
        private readonly List<INMImageOperation> operations = new List<INMImageOperation>();

        public void AddOperation(INMImageOperation operation)
        {
            if (operation == null)
                throw new ArgumentNullException("operation");
            operations.Add(operation);
        }

        public override Bitmap Apply(Bitmap source)
        {
            Rectangle? region = null;
            foreach (var operation in operations)
            {
                var selection = operation as SelectionOperation;
                if (selection != null)
                {
                    region = Rects.Clip(selection.BoundingRect, source.Size);
                    continue;
                }
                var effect = operation as PixelEffect;
                source = effect != null && region.HasValue ? effect.Apply(source, region.Value) : Run(operation, source);
            }
            return source;
        }
    }

    internal class ResizeOperation : ImageOperationBase, INMImageOperationResize
    {
        public tagRECT SourceRect { get; set; }
        public bool KeepAspectRatio { get; set; }
        public tagSIZE Resolution { get; set; }
        public bool CropToAspectRatio { get; set; }
        public ImageProcess_ResizeMode ResizeMode { get; set; }

        public override Bitmap Apply(Bitmap source)
        {
            var target = Resolution;
            var sourceRect = Rects.Clip(SourceRect, source.Size);
            int width = target.cx, height = target.cy;
            if (width <= 0 || height <= 0)
                return source;

            if (KeepAspectRatio)
            {
                double targetAspect = (double)target.cx / target.cy;
                double sourceAspect = (double)sourceRect.Width / sourceRect.Height;
                if (CropToAspectRatio)
                {
                    // Cut the middle of the source to the target's aspect ratio.
                    if (sourceAspect > targetAspect)
                    {
                        int w = (int)Math.Round(sourceRect.Height * targetAspect);
                        sourceRect = new Rectangle(sourceRect.X + (sourceRect.Width - w) / 2, sourceRect.Y, w, sourceRect.Height);
                    }
                    else
                    {
                        int h = (int)Math.Round(sourceRect.Width / targetAspect);
                        sourceRect = new Rectangle(sourceRect.X, sourceRect.Y + (sourceRect.Height - h) / 2, sourceRect.Width, h);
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
                g.InterpolationMode = ResizeMode == ImageProcess_ResizeMode.ImageProcess_ResizeMode_Bilinear
                    ? InterpolationMode.HighQualityBilinear : InterpolationMode.HighQualityBicubic;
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
        public ImageProcess_RotateOption RotateOption { get; set; }
        public ImageProcess_FlipFlag FlipFlag { get; set; }

        public override Bitmap Apply(Bitmap source)
        {
            var result = new Bitmap(source);
            // A flip is a quarter turn back, then the quarter turn with the flip: Mono's GDI+ leaves the image as it is
            // for a flip without a turn.
            if (FlipFlag != ImageProcess_FlipFlag.ImageProcess_FlipNone)
                result.RotateFlip(RotateFlipType.Rotate270FlipNone);
            if (FlipFlag == ImageProcess_FlipFlag.ImageProcess_FlipHorizontal)
                result.RotateFlip(RotateFlipType.Rotate90FlipX);
            else if (FlipFlag == ImageProcess_FlipFlag.ImageProcess_FlipVertical)
                result.RotateFlip(RotateFlipType.Rotate90FlipY);

            double quarter = RotateDegree / (Math.PI / 2);
            if (RotateOption == ImageProcess_RotateOption.ImageProcess_RotateOption_Any && Math.Abs(quarter - Math.Round(quarter)) > 1e-6)
                return RotateAny(result, RotateDegree);

            // Counter-clockwise quarter turns.
            int quarters = ((int)Math.Round(quarter) % 4 + 4) % 4;
            switch (quarters)
            {
                case 1: result.RotateFlip(RotateFlipType.Rotate270FlipNone); break;
                case 2: result.RotateFlip(RotateFlipType.Rotate180FlipNone); break;
                case 3: result.RotateFlip(RotateFlipType.Rotate90FlipNone); break;
            }
            return result;
        }

        /// <summary>
        /// Turns the image about its centre and enlarges it so that the turned image covers the old
        /// size with no empty corners (straighten).
        /// </summary>
        private static Bitmap RotateAny(Bitmap source, double radians)
        {
            double a = Math.Abs(radians % Math.PI);
            double cos = Math.Abs(Math.Cos(a)), sin = Math.Abs(Math.Sin(a));
            double w = source.Width, h = source.Height;
            double scale = Math.Max((w * cos + h * sin) / w, (w * sin + h * cos) / h);
            var result = new Bitmap(source.Width, source.Height, source.PixelFormat);
            using (var g = Graphics.FromImage(result))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.TranslateTransform((float)(w / 2), (float)(h / 2));
                g.RotateTransform((float)(-radians * 180 / Math.PI));
                g.ScaleTransform((float)scale, (float)scale);
                g.DrawImage(source, (float)(-w / 2), (float)(-h / 2), (float)w, (float)h);
            }
            source.Dispose();
            return result;
        }
    }
}
