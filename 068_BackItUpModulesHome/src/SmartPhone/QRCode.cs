/*
 * Uses ZXing to render a string as a 165 by 165 pixel QR code with zero margin, then saves the
 * bitmap to the given file name in PNG format.
 */
using System.Drawing;
using System.Drawing.Imaging;
using ZXing;
using ZXing.Common;

namespace BackItUp.Modules.Home.SmartPhone
{
    public class QRCode
    {
        public static void Encoder(string content, string fileName)
        {
            BarcodeWriter writer = new BarcodeWriter();
            writer.Format = BarcodeFormat.QR_CODE;
            writer.Options = new EncodingOptions
            {
                Height = 165,
                Width = 165,
                Margin = 0
            };
            Bitmap image = writer.Write(content);
            image.Save(fileName, ImageFormat.Png);
        }
    }
}
