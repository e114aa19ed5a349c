/*
 * Caches frozen WPF images for entries of native image lists, keyed by list handle and index, so
 * each icon is converted from its native handle only once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Interop;
using System.Windows.Media;

namespace Ellemex.Framework.Picker.DataModel
{
    internal static class IconCache
    {
        static readonly Dictionary<string, ImageSource> icons = new Dictionary<string, ImageSource>();

        public static ImageSource GetIcon(IntPtr imageListHandle, int index)
        {
            // For example, handle 4660 and index 3 give the key "4660:3".
            var key = string.Format(CultureInfo.InvariantCulture, "{0}:{1}", imageListHandle, index);
            ImageSource icon;
            if (icons.TryGetValue(key, out icon))
            {
                return icon;
            }

            var hIcon = NativeMethods.ImageList_GetIcon(imageListHandle, index, NativeMethods.ILD.NORMAL);
            if (hIcon != IntPtr.Zero)
            {
                icon = Imaging.CreateBitmapSourceFromHIcon(hIcon, System.Windows.Int32Rect.Empty, null);
                // The native icon handle is released once the bitmap source has been created from
                // it.
                NativeMethods.DestroyIcon(hIcon);
                // A frozen image can be shared across threads.
                icon.Freeze();
            }
            // Stored even when null, so an index with no icon is not looked up again.
            icons[key] = icon;
            return icon;
        }
    }
}
