using System.Drawing;

namespace Ellemex.Recode.Properties
{
    /// <summary>
    /// The program's embedded pictures. The art is absent: each is a blank (black, so fully
    /// transparent once black is made transparent) placeholder.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The watermark laid over the video of unlicensed outputs; a new copy on each read.
        /// </summary>
        public static Bitmap BackgroundImage
        {
            get
            {
                var bitmap = new Bitmap(320, 180);
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.Black);
                }
                return bitmap;
            }
        }
    }
}
