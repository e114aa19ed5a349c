/*
 * Caches the shell's system icon list as frozen WPF images and image brushes, indexed by the
 * shell's icon index. Callers first obtain an index from a PIDL, a file URI, a file extension or a
 * SpecialIcon value, then pass it to GetImageSource or GetBrush, which convert any icons not yet
 * cached. Extension and special-icon lookups keep their results, failures included, in
 * dictionaries, so the shell is queried once per key. File and PIDL lookups are not cached.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Drawing.Imaging;

namespace Ellemex.Framework.Picker.DataModel
{
    internal class SystemImagesList
    {
        /// <summary>
        /// Either zero for large icons or SMALLICON; it is OR'd into every SHGetFileInfo call so
        /// that indexes and images come from the same size list.
        /// </summary>
        private readonly NativeMethods.SHGFI iconSizeFlag;
        /// <summary>
        /// images and brushes are parallel: entry i of each comes from system icon i, and the two
        /// grow only together in EnsureIndex.
        /// </summary>
        private readonly List<System.Windows.Media.ImageSource> images = new List<System.Windows.Media.ImageSource>();
        private readonly List<System.Windows.Media.Brush> brushes = new List<System.Windows.Media.Brush>();

        private readonly Dictionary<string, int> extensionsHash = new Dictionary<string, int>();
        private readonly Dictionary<NativeMethods.CSIDL, int> specialIcons = new Dictionary<NativeMethods.CSIDL, int>();

        public SystemImagesList(bool useLargeIcons)
        {
            iconSizeFlag = useLargeIcons ? 0 : NativeMethods.SHGFI.SMALLICON;
            // Converts every icon the system list holds at construction time.
            EnsureIndex(0);
        }

        public bool GetSpecialIconIndex(SpecialIcon icon, out int index)
        {
            index = -1;

            NativeMethods.CSIDL csidlICon;
            switch (icon)
            {
                case SpecialIcon.Search:
                    csidlICon = NativeMethods.CSIDL.FAVORITES;
                    break;

                case SpecialIcon.Folder:
                    csidlICon = NativeMethods.CSIDL.COOKIES;
                    break;

                case SpecialIcon.UPnPRoot:
                    csidlICon = NativeMethods.CSIDL.DESKTOP;
                    break;

                case SpecialIcon.UPnPServer:
                    csidlICon = NativeMethods.CSIDL.NETWORK;
                    break;

                case SpecialIcon.WebMediaRoot:
                    csidlICon = NativeMethods.CSIDL.DESKTOP;
                    break;

                case SpecialIcon.DataFile:
                    csidlICon = NativeMethods.CSIDL.APPDATA;
                    break;

                default:
                    Trace.Fail("Wrong icon type");
                    return false;
            }

            // A stored -1 means an earlier lookup failed, so failures are not retried.
            if (specialIcons.ContainsKey(csidlICon))
                index = specialIcons[csidlICon];
            else
            {
                IntPtr pidl;
                // The PIDL from SHGetSpecialFolderLocation is allocated with the COM task
                // allocator, hence the FreeCoTaskMem once the index is read.
                if (NativeMethods.SHGetSpecialFolderLocation(IntPtr.Zero, csidlICon, out pidl) == 0 && pidl != IntPtr.Zero)
                {
                    index = GetIconIndex(pidl);
                    Marshal.FreeCoTaskMem(pidl);
                }

                specialIcons[csidlICon] = index;
            }

            // Only indexes above zero count as found, so an icon at index 0 also returns false.
            return 0 < index;
        }

        public int GetIconIndex(IntPtr pidl)
        {
            var info = new NativeMethods.SHFILEINFO();
            var hr = NativeMethods.SHGetFileInfo(pidl, 0, ref info, Marshal.SizeOf(info), NativeMethods.SHGFI.PIDL | NativeMethods.SHGFI.SYSICONINDEX | iconSizeFlag);
            // A zero return from SHGetFileInfo means failure, which is reported as -1.
            return hr != IntPtr.Zero ? info.iIcon : -1;
        }

        public bool TryGetIconIndex(string fileName, out int index)
        {
            index = default(int);
            try
            {
                fileName = new Uri(fileName).LocalPath;
                var shfi = new NativeMethods.SHFILEINFO();
                var handle = NativeMethods.SHGetFileInfo(fileName, 0, ref shfi, Marshal.SizeOf(shfi), NativeMethods.SHGFI.SYSICONINDEX | iconSizeFlag);
                index = shfi.iIcon;
                return handle != IntPtr.Zero;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceInformation(ex.ToString());
                return false;
            }
        }

        public bool TryGetIconIndexByExtension(string extension, out int index)
        {
            if (extension == null)
            {
                Trace.Fail("extension is null");
                index = default(int);
                return false;
            }

            if (extensionsHash.ContainsKey(extension))
            {
                index = extensionsHash[extension];
                return index != -1;
            }

            var shfi = new NativeMethods.SHFILEINFO();
            // USEFILEATTRIBUTES lets the shell answer from the pattern alone, so no file needs to
            // exist: ".mp3" is asked as "*.mp3".
            var handle = NativeMethods.SHGetFileInfo("*" + extension, 0, ref shfi, Marshal.SizeOf(shfi), NativeMethods.SHGFI.SYSICONINDEX | NativeMethods.SHGFI.USEFILEATTRIBUTES | iconSizeFlag);

            var result = handle != IntPtr.Zero;
            index = result ? shfi.iIcon : -1;
            // Failures are cached as -1 and later return false without another shell call.
            extensionsHash[extension] = index;
            return result;
        }

        public System.Windows.Media.Brush GetBrush(int index)
        {
            return EnsureIndex(index) ? brushes[index] : null;
        }

        public ImageSource GetImageSource(int index)
        {
            return EnsureIndex(index) ? images[index] : null;
        }

        public ImageSource GetSpecialIcon(SpecialIcon icon)
        {
            int specialIconIndex;
            return !GetSpecialIconIndex(icon, out specialIconIndex) ? null : GetImageSource(specialIconIndex);
        }

        /// <summary>
        /// Returns true at once when the index is already cached. Otherwise it gets the system
        /// image list handle through the desktop PIDL and converts only the entries added since the
        /// last call. For example, with 40 cached and 50 in the list, it converts 40 to 49. The
        /// result says whether the requested index now exists.
        /// </summary>
        private bool EnsureIndex(int iconIndex)
        {
            if (iconIndex < images.Count)
                return true;

            IntPtr pidl;
            if (NativeMethods.SHGetSpecialFolderLocation(IntPtr.Zero, NativeMethods.CSIDL.DESKTOP, out pidl) != 0)
                return false;

            var shfi = new NativeMethods.SHFILEINFO();
            var hIml = NativeMethods.SHGetFileInfo(pidl, 0, ref shfi, Marshal.SizeOf(shfi), NativeMethods.SHGFI.PIDL | NativeMethods.SHGFI.SYSICONINDEX | iconSizeFlag);
            if (hIml == IntPtr.Zero)
            {
                return false;
            }

            int i = NativeMethods.ImageList_GetImageCount(hIml);
            for (int j = images.Count; j < i; j++)
            {
                IntPtr handle = NativeMethods.ImageList_GetIcon(hIml, j, NativeMethods.ILD.NORMAL);

                // Each icon is saved as PNG into a stream and decoded into a BitmapImage. Freezing
                // the image and the brush makes them read-only and usable from any thread.
                using (System.Drawing.Icon icon = System.Drawing.Icon.FromHandle(handle))
                {
                    MemoryStream ms = new MemoryStream();
                    Bitmap bitmap = icon.ToBitmap();
                    bitmap.Save(ms, ImageFormat.Png);
                    ms.Position = 0;
                    BitmapImage source;
                    source = new BitmapImage();
                    source.BeginInit();
                    source.StreamSource = ms;
                    source.EndInit();
                    source.Freeze();

                    images.Add(source);

                    var brush = new ImageBrush(source)
                    {
                        Stretch = Stretch.None,
                        AlignmentX = AlignmentX.Left,
                        AlignmentY = AlignmentY.Center
                    };
                    brush.Freeze();
                    brushes.Add(brush);
                }
                // Icon.FromHandle does not own the handle, so the copy returned by
                // ImageList_GetIcon is destroyed here.
                NativeMethods.DestroyIcon(handle);
            }

            return iconIndex < images.Count;
        }

        internal enum SpecialIcon
        {
            Search,
            Folder,
            UPnPRoot,
            UPnPServer,
            WebMediaRoot,
            DataFile,
        }
    }
}
