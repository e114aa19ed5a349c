/*
 * Rescales an image file so its longer side equals maxSize, keeping the aspect ratio. It draws
 * with high-quality bicubic settings and saves the result to the destination file. Smaller images
 * are enlarged.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Ellemex.Framework.GlobalThumbnailProvider
{
    internal static class ThumbnailScaler
    {
        public static void Scale(string sourceFile, string destinationFile, int maxSize)
        {
            using( var image = Image.FromFile(sourceFile) )
            {
                // Example: for 4000×3000 and maxSize 160, coef is 0.04, giving 160×120.
                // Convert.ToInt32 rounds half to even.
                int max = System.Math.Max( image.Width, image.Height );
                double coef = (System.Convert.ToDouble(maxSize) / System.Convert.ToDouble(max) );
                int newWidth = System.Convert.ToInt32( (System.Convert.ToDouble(image.Width) * coef) );
                int newHeight = System.Convert.ToInt32( (System.Convert.ToDouble(image.Height) * coef) );

                using( var scaledImage = new Bitmap( newWidth, newHeight ) )
                {
                    using( var graphic = Graphics.FromImage( scaledImage ) )
                    {
                        graphic.CompositingQuality = CompositingQuality.HighQuality;
                        graphic.SmoothingMode = SmoothingMode.HighQuality;
                        graphic.InterpolationMode = InterpolationMode.HighQualityBicubic;

                        graphic.DrawImage( image, new Rectangle( 0, 0, newWidth, newHeight ), new Rectangle( 0, 0, image.Width, image.Height ), GraphicsUnit.Pixel );

                        scaledImage.Save( destinationFile );
                    }
                }
            }
        }
    }
}
