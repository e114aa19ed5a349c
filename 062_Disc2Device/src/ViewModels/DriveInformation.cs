/*
 * Plain data holder pairing a drive's name and volume with a display image.
 */
using System.Windows.Media;

namespace Disc2Device.ViewModels
{
    public class DriveInformation
    {
        public string Name { get; set; }
        public string Volume { get; set; }
        public ImageSource Image { get; set; }
    }

}
