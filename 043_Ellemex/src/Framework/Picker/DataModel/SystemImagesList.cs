/*
 * Builds WPF images and brushes from the shell's system image list and maps files, extensions and
 * special shell folders to positions in that list. Lookup methods ask SHGetFileInfo for a system
 * icon index, caching extension and special-folder results in dictionaries. GetImageSource or
 * GetBrush then turn that index into a frozen image or brush. EnsureIndex fills the parallel
 * images and brushes lists up to the image list's current count. The icon size chosen in the
 * constructor applies to every query.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Ellemex.Duplicate;
using Brush = System.Windows.Media.Brush;

namespace Ellemex.Framework.Picker.DataModel
{
  internal class SystemImagesList
  {
    #region SpecialIcon

    /// <summary>
    /// Selects which shell folder supplies the icon; GetSpecialIconIndex holds the mapping from
    /// each value to a folder.
    /// </summary>
    internal enum SpecialIcon
    {
      Search = 0,
      Folder = 1,
      UPnPRoot = 2,
      UPnPServer = 3,
      WebMediaRoot = 4,
      DataFile = 5
    }

    #endregion // SpecialIcon

    #region Constructor

    /// <summary>
    /// Holds either LargeIcon or SmallIcon and is added to every SHGetFileInfo flag set, so lookups
    /// and the fetched image list use the same size.
    /// </summary>
    private readonly NativeMethods.SHGFI iconSizeFlag;

    public SystemImagesList( bool useLargeIcons )
    {
      iconSizeFlag = useLargeIcons
        ? NativeMethods.SHGFI.LargeIcon
        : NativeMethods.SHGFI.SmallIcon;
      // Ensure index 0 is initialized
      EnsureIndex(0);
    }

    #endregion // Constructor

    #region Members

    /// <summary>
    /// Returns the index of a special (standard) icon.
    /// </summary>
    public bool GetSpecialIconIndex( SpecialIcon icon, out int index )
    {
      index = -1;
      NativeMethods.CSIDL csidl;
      switch (icon)
      {
        case SpecialIcon.Search:
          csidl = NativeMethods.CSIDL.FAVORITES;
          break;
        case SpecialIcon.Folder:
          csidl = NativeMethods.CSIDL.COOKIES;
          break;
        case SpecialIcon.UPnPRoot:
          csidl = NativeMethods.CSIDL.DESKTOP;
          break;
        case SpecialIcon.UPnPServer:
          csidl = NativeMethods.CSIDL.NETWORK;
          break;
        case SpecialIcon.WebMediaRoot:
          csidl = NativeMethods.CSIDL.DESKTOP;
          break;
        case SpecialIcon.DataFile:
          csidl = NativeMethods.CSIDL.APPDATA;
          break;
        default:
          Trace.Fail("Wrong icon type");
          return false;
      }

      // Results are cached per folder, including failures stored as -1, so each folder is queried
      // once; UPnPRoot and WebMediaRoot share the DESKTOP entry.
      if (specialIcons.ContainsKey(csidl))
      {
        index = specialIcons[csidl];
      }
      else
      {
        IntPtr pidl;
        if (NativeMethods.SHGetSpecialFolderLocation(IntPtr.Zero, csidl, out pidl) == 0 && pidl != IntPtr.Zero)
        {
          index = GetIconIndex(pidl);
          // The shell allocates the PIDL, and it is freed here once its icon index has been read.
          Marshal.FreeCoTaskMem(pidl);
        }
        specialIcons[csidl] = index;
      }
      // An index of 0 is reported as false, just as -1 is.
      return 0 < index;
    }

    /// <summary>
    /// Returns the index of a system icon by a PIDL.
    /// </summary>
    public int GetIconIndex( IntPtr pidl )
    {
      NativeMethods.SHFILEINFO shfi = new NativeMethods.SHFILEINFO();
      IntPtr result = NativeMethods.SHGetFileInfo(pidl,
        NativeMethods.FILE_ATTRIBUTE.NONE, ref shfi, Marshal.SizeOf(shfi),
        NativeMethods.SHGFI.SysIconIndex | NativeMethods.SHGFI.PIDL | iconSizeFlag);
      // A zero return means the shell call failed, and it is reported as -1.
      return result != IntPtr.Zero ? shfi.iIcon : -1;
    }

    /// <summary>
    /// Returns the index of the file system icon for a file.
    /// </summary>
    public bool TryGetIconIndex( string fileName, out int index )
    {
      index = 0;
      try
      {
        // Accepts a file URI or a plain path; a string that Uri cannot parse throws, and the
        // exception becomes a false result.
        fileName = new Uri(fileName).LocalPath;
        var shfi = new NativeMethods.SHFILEINFO();
        var num = NativeMethods.SHGetFileInfo(fileName,
          (uint)NativeMethods.FILE_ATTRIBUTE.NONE, ref shfi, (uint)Marshal.SizeOf(shfi),
          (uint)(NativeMethods.SHGFI.SysIconIndex | iconSizeFlag));
        // The index is set from the structure even when the call failed, so callers must check the
        // return value.
        index = shfi.iIcon;
        return num != IntPtr.Zero;
      }
      catch (Exception e)
      {
        Trace.TraceInformation(e.ToString());
        return false;
      }
    }

    /// <summary>
    /// Returns the index of the file system icon for a file extension.
    /// </summary>
    public bool TryGetIconIndexByExtension( string extension, out int index )
    {
      if (null == extension)
      {
        Trace.Fail("extension is null");
        index = 0;
        return false;
      }

      // Each extension string is queried once, with keys compared case-sensitively. A cached -1
      // records an earlier failure and returns false without asking the shell again.
      if (extensionsHash.ContainsKey(extension))
      {
        index = extensionsHash[extension];
        return -1 != index;
      }

      var shfi = new NativeMethods.SHFILEINFO();
      // UseFileAttributes lets the shell answer from the name alone, so a wildcard name such as
      // "*.txt" need not exist on disk.
      var num = NativeMethods.SHGetFileInfo("*" + extension,
        (uint)NativeMethods.FILE_ATTRIBUTE.NONE, ref shfi, (uint)Marshal.SizeOf(shfi),
        (uint)(NativeMethods.SHGFI.SysIconIndex | NativeMethods.SHGFI.UseFileAttributes | iconSizeFlag));
      bool success = (num != IntPtr.Zero);
      index = success ? shfi.iIcon : -1;
      extensionsHash[extension] = index;
      return success;
    }

    /// <summary>
    /// Returns a brush for an icon with the given index.
    /// </summary>
    public Brush GetBrush( int index )
    {
      // Returns null for an index that the system list does not reach even after refilling.
      return EnsureIndex(index) ? brushes[index] : null;
    }

    /// <summary>
    /// Returns an ImageSource for an icon with the given index.
    /// </summary>
    public ImageSource GetImageSource( int index )
    {
      return EnsureIndex(index) ? images[index] : null;
    }

    /// <summary>
    /// Returns an ImageSource for a specific icon type.
    /// </summary>
    public ImageSource GetSpecialIcon( SpecialIcon icon )
    {
      int index;
      return GetSpecialIconIndex(icon, out index) ? GetImageSource(index) : null;
    }

    #endregion // Members

    #region Implementation

    private readonly List<ImageSource> images = new List<ImageSource>();
    private readonly List<Brush> brushes = new List<Brush>();
    private readonly Dictionary<string, int> extensionsHash = new Dictionary<string, int>();
    private readonly Dictionary<NativeMethods.CSIDL, int> specialIcons = new Dictionary<NativeMethods.CSIDL, int>();

    /// <summary>
    /// Grows the cached lists only forward: existing entries are kept, and icons from images.Count
    /// up to the list's current count are converted. For example, with 40 cached images and a list
    /// count of 55, positions 40 to 54 are added. An index that is already cached returns
    /// immediately.
    /// </summary>
    private bool EnsureIndex( int iconIndex )
    {
      if (iconIndex < images.Count) return true;

      IntPtr desktopPidl;
      // Querying the desktop PIDL with SysIconIndex returns the handle of the system image list
      // itself.
      if (NativeMethods.SHGetSpecialFolderLocation(IntPtr.Zero, NativeMethods.CSIDL.DESKTOP, out desktopPidl) !=
          0) return false;

      var shfi = new NativeMethods.SHFILEINFO();
      IntPtr hImgList = NativeMethods.SHGetFileInfo(desktopPidl,
        NativeMethods.FILE_ATTRIBUTE.NONE, ref shfi, Marshal.SizeOf(shfi),
        NativeMethods.SHGFI.SysIconIndex | NativeMethods.SHGFI.PIDL | iconSizeFlag);
      if (hImgList == IntPtr.Zero) return false;

      int count = NativeMethods.ImageList_GetImageCount(hImgList);
      for (int i = images.Count; i < count; i++)
      {
        IntPtr iconHandle = NativeMethods.ImageList_GetIcon(hImgList, i, NativeMethods.ILD.NORMAL);
        // Each icon is re-encoded as PNG into a memory stream because BitmapImage reads from a
        // stream. Freezing the image and the brush makes them usable from any thread.
        using (Icon icon = Icon.FromHandle(iconHandle))
        {
          var memStream = new MemoryStream();
          icon.ToBitmap().Save(memStream, ImageFormat.Png);
          memStream.Position = 0;

          var image = new BitmapImage();
          image.BeginInit();
          image.StreamSource = memStream;
          image.EndInit();
          image.Freeze();
          images.Add(image);

          brushes.Add(new ImageBrush(image)
          {
            Stretch = Stretch.None,
            AlignmentX = AlignmentX.Left,
            AlignmentY = AlignmentY.Center
          }.GetAsFrozen() as Brush);
        }
        // Icon.FromHandle does not take ownership of the handle that ImageList_GetIcon creates, so
        // the handle is destroyed explicitly here.
        NativeMethods.DestroyIcon(iconHandle);
      }

      return (iconIndex < images.Count);
    }

    #endregion // Implementation
  }
}
