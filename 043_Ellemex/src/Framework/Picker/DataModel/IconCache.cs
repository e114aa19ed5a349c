/*
 * Turns entries of a system image list into frozen WPF images and keeps them by image-list handle
 * and icon index, so items sharing an icon share one bitmap.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Ellemex.Duplicate;

namespace Ellemex.Framework.Picker.DataModel
{
  /// <summary>
  /// Provides caching for icons.
  /// </summary>
  internal static class IconCache
  {
  #region Methods

    public static ImageSource GetIcon(IntPtr imageListHandle, int index)
    {
      // The handle prints as a decimal number, so handle 0x1A2B and index 7 give the key "6699:7".
      var key = string.Format(CultureInfo.InvariantCulture, "{0}:{1}", imageListHandle, index);
      ImageSource item;

      if (icons.TryGetValue(key, out item))
      {
        return item;
      }

      // Query system ILD_NORMAL flag specifies to draw the icon using the selected image list's background color
      var iconHandle = NativeMethods.ImageList_GetIcon(imageListHandle, index, NativeMethods.ILD.NORMAL);

      if (iconHandle != IntPtr.Zero)
      {
        item = Imaging.CreateBitmapSourceFromHIcon(iconHandle, Int32Rect.Empty, null);
        // The bitmap is a copy, so the native icon handle can be destroyed at once.
        NativeMethods.DestroyIcon(iconHandle);
        // Frozen images can be used from threads other than the one that made them.
        item.Freeze();
      }

      // A null result is cached as well, so a failing index is not queried again.
      icons[key] = item;
      return item;
    }
  #endregion

  #region Private Fields

    private static readonly Dictionary<string, ImageSource> icons = new Dictionary<string, ImageSource>();

  #endregion
  }
}
