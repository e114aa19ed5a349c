/*
 * Declares a point-pick callback delegate and the image view modes.
 */
using System.Windows;
using System.Xml.Serialization;

namespace CalmeVan
{
    public delegate void PickEventHandle(Point point);

    public enum ImageViewMode
    {
        OneImage,
        TwoImage,
        /// <summary>
        /// These are aliases, not new values: SingleImage and NormalSize equal OneImage (0), and
        /// Compare equals TwoImage (1).
        /// </summary>
        SingleImage = OneImage,
        NormalSize = OneImage,
        Compare = TwoImage,
    }
}
