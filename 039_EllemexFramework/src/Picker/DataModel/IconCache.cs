/*
 * Turns image-list entries into frozen WPF images. Each result is kept in a static dictionary
 * keyed by handle and index, so repeated requests return the same ImageSource.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Interop;
using System.Windows.Media;

namespace Ellemex.Framework.Picker.DataModel
{
    static class IconCache
    {
        private static readonly Dictionary<string, ImageSource> icons = new Dictionary<string, ImageSource>();

        public static ImageSource GetIcon(IntPtr imageListHandle, int index)
        {
            // Example: handle 6699 and index 5 give the key "6699:5".
            string key =
                string.Format(CultureInfo.InvariantCulture, "{0}:{1}", imageListHandle, index);

            ImageSource value;
                
            if (icons.TryGetValue(key, out value))
                return value;

            IntPtr hIcon = NativeMethods.ImageList_GetIcon(imageListHandle, index,
                                                           NativeMethods.ILD.NORMAL);

            if (hIcon != IntPtr.Zero)
            {
                value = Imaging.CreateBitmapSourceFromHIcon(hIcon, System.Windows.Int32Rect.Empty, null);

                NativeMethods.DestroyIcon(hIcon);
                value.Freeze();
            }

            // A zero icon handle leaves value null, and that null is cached too, so later calls
            // for the same entry return null at once.
            icons[key] = value;

            return value;
        }
    }
}
