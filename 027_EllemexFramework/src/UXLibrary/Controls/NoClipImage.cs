using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ellemex.Framework.UXLibrary.Controls
{
    /// <summary>
    /// An Image that is not cut at its layout slot when its rendering is larger than the arranged
    /// size.
    /// </summary>
    public class NoClipImage : Image
    {
        /// <summary>
        /// Returns null so that no layout clip is applied.
        /// </summary>
        protected override Geometry GetLayoutClip(Size layoutSlotSize)
        {
            return null;
        }            
    }
}
