using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;

namespace CalmeVan.ImageHandle
{
    /// <summary>
    /// Reads the EXIF items of an image file: orientation, camera make and model, exposure time,
    /// ISO and the time the picture was taken. The items are copied when it is made, so the file
    /// is not kept open. A value the file lacks gives null (RotateNoneFlipNone for the
    /// orientation).
    /// </summary>
    public class PropertyItemExtractor : IDisposable
    {
        private const int TagMake = 0x010F;
        private const int TagModel = 0x0110;
        private const int TagOrientation = 0x0112;
        private const int TagExposureTime = 0x829A;
        private const int TagISOSpeed = 0x8827;
        private const int TagDateTimeDigitized = 0x9004;

        private readonly Dictionary<int, PropertyItem> items = new Dictionary<int, PropertyItem>();

        public PropertyItemExtractor(string fileName)
        {
            using (var stream = new MemoryStream(File.ReadAllBytes(fileName)))
            using (var image = Image.FromStream(stream, false, false))
            {
                foreach (var item in image.PropertyItems)
                {
                    items[item.Id] = item;
                }
            }
        }

        /// <summary>
        /// The turn and flip that bring the picture upright, from the EXIF orientation (1 to 8).
        /// </summary>
        public RotateFlipType GetRotateFlipType()
        {
            PropertyItem item;
            if (!items.TryGetValue(TagOrientation, out item) || item.Type != PropertyItemConstantTypes.UnsignedShort || item.Value.Length < 2)
                return RotateFlipType.RotateNoneFlipNone;

            switch (BitConverter.ToUInt16(item.Value, 0))
            {
                case 2: return RotateFlipType.RotateNoneFlipX;
                case 3: return RotateFlipType.Rotate180FlipNone;
                case 4: return RotateFlipType.Rotate180FlipX;
                case 5: return RotateFlipType.Rotate90FlipX;
                case 6: return RotateFlipType.Rotate90FlipNone;
                case 7: return RotateFlipType.Rotate270FlipX;
                case 8: return RotateFlipType.Rotate270FlipNone;
                default: return RotateFlipType.RotateNoneFlipNone;
            }
        }

        public string GetMake()
        {
            return GetAscii(TagMake);
        }

        public string GetModel()
        {
            return GetAscii(TagModel);
        }

        /// <summary>
        /// Exposure time in seconds: a fraction such as "1/250" below one second, else the number
        /// of seconds ("2", "0.5" is given as "1/2").
        /// </summary>
        public string GetExposureTime()
        {
            PropertyItem item;
            if (!items.TryGetValue(TagExposureTime, out item) || item.Type != PropertyItemConstantTypes.Rational || item.Value.Length < 8)
                return null;

            uint numerator = BitConverter.ToUInt32(item.Value, 0);
            uint denominator = BitConverter.ToUInt32(item.Value, 4);
            if (numerator == 0 || denominator == 0)
                return null;

            if (numerator >= denominator)
                return ((double)numerator / denominator).ToString("0.##", CultureInfo.InvariantCulture);

            return "1/" + Math.Round((double)denominator / numerator).ToString(CultureInfo.InvariantCulture);
        }

        public string GetISO()
        {
            PropertyItem item;
            if (!items.TryGetValue(TagISOSpeed, out item) || item.Value.Length < 2)
                return null;

            if (item.Type == PropertyItemConstantTypes.UnsignedShort)
                return BitConverter.ToUInt16(item.Value, 0).ToString(CultureInfo.InvariantCulture);
            if (item.Type == PropertyItemConstantTypes.UnsignedLong && item.Value.Length >= 4)
                return BitConverter.ToUInt32(item.Value, 0).ToString(CultureInfo.InvariantCulture);
            return null;
        }

        /// <summary>
        /// When the picture was taken, as EXIF writes it ("yyyy:MM:dd HH:mm:ss").
        /// </summary>
        public string GetDateTimeDigitized()
        {
            return GetAscii(TagDateTimeDigitized);
        }

        private string GetAscii(int id)
        {
            PropertyItem item;
            if (!items.TryGetValue(id, out item) || item.Type != PropertyItemConstantTypes.ASCII)
                return null;

            return Encoding.ASCII.GetString(item.Value).TrimEnd('\0', ' ');
        }

        public void Dispose()
        {
            items.Clear();
        }
    }
}
