/*
 * Caches the Windows system image list as frozen WPF images and brushes, indexed exactly like the
 * shell's own icon indices. Callers first resolve an index from a PIDL, a file path, an extension
 * or a special icon kind. They then fetch the picture with GetImageSource or GetBrush, which
 * convert shell icons lazily through EnsureIndex. Extension and special-folder lookups are
 * memoized in dictionaries, failures included, and the constructor fixes the icon size for every
 * query.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Drawing.Imaging;

namespace Ellemex.Framework.Picker.DataModel
{
    class SystemImagesList
    {
        internal enum SpecialIcon
        {
            Search, Folder,
            UPnPRoot, UPnPServer,
            WebMediaRoot,

            DataFile,
        }

        /// <summary>
        /// Position i in images and brushes holds the converted icon for shell index i; both lists
        /// only grow, and always in step.
        /// </summary>
        private readonly List<ImageSource> images = new List<ImageSource>();
        private readonly List<System.Windows.Media.Brush> brushes = new List<System.Windows.Media.Brush>();
        /// <summary>
        /// Per-extension index cache, where -1 records a failed lookup so it is not retried.
        /// </summary>
        private readonly Dictionary<string, int> extensionsHash = new Dictionary<string, int>();
        /// <summary>
        /// Keyed by special folder, so kinds sharing a folder (UPnPRoot and WebMediaRoot both use
        /// DESKTOP) share one lookup; -1 marks a failure.
        /// </summary>
        private readonly Dictionary<NativeMethods.CSIDL, int> specialIcons = new Dictionary<NativeMethods.CSIDL, int>();

        private readonly NativeMethods.SHGFI iconSizeFlag;

        public SystemImagesList(bool useLargeIcons)
        {
            // 0 asks the shell for large icons and 1 is the small-icon flag; the value is OR-ed
            // into every SHGetFileInfo call.
            iconSizeFlag = (NativeMethods.SHGFI)(useLargeIcons ? 0 : 1);
            //Trigger the loading of the images, because we know we'll need it for sure.
            EnsureIndex(0);
        }

        public bool GetSpecialIconIndex(SpecialIcon icon, out int index)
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

            if (specialIcons.ContainsKey(csidl))
            {
                index = specialIcons[csidl];
            }
            else
            {
                IntPtr pidl;
                // On success the shell allocates the PIDL with the COM allocator, so it is freed
                // once the index is read. On failure index stays -1, and that result is cached
                // too.
                if (NativeMethods.SHGetSpecialFolderLocation(IntPtr.Zero, csidl, out pidl) == 0 && pidl != IntPtr.Zero)
                {
                    index = GetIconIndex(pidl);
                    Marshal.FreeCoTaskMem(pidl);
                }

                specialIcons[csidl] = index;
            }

            // Only a positive index counts as found, so both a cached -1 and index 0 return false.
            return 0 < index;
        }

        /// <summary>
        /// With SYSICONINDEX, SHGetFileInfo returns the system image list handle and writes the
        /// item's index into iIcon. A zero handle means failure and gives -1, and the PIDL stays
        /// owned by the caller.
        /// </summary>
        public int GetIconIndex(IntPtr pidl)
        {
            NativeMethods.SHFILEINFO info = new NativeMethods.SHFILEINFO();
            IntPtr hIcon = NativeMethods.SHGetFileInfo(pidl, 0, ref info,
                Marshal.SizeOf(info),
                NativeMethods.SHGFI.PIDL | NativeMethods.SHGFI.SYSICONINDEX | iconSizeFlag);

            if (hIcon == IntPtr.Zero)
            {
                return -1;
            }

            return info.iIcon;
        }

        public bool TryGetIconIndex(string fileName, out int index)
        {
            index = 0;
            try
            {
                fileName = new Uri(fileName).LocalPath;
                NativeMethods.SHFILEINFO info = new NativeMethods.SHFILEINFO();
                IntPtr hIcon = NativeMethods.SHGetFileInfo(fileName, 0, ref info,
                    Marshal.SizeOf(info), NativeMethods.SHGFI.SYSICONINDEX | iconSizeFlag);
                index = info.iIcon;
                // index is set from iIcon even when the call fails, so callers must check the
                // return value first.
                return hIcon != IntPtr.Zero;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(e.ToString());
                return false;
            }
        }

        public bool TryGetIconIndexByExtension(string extension, out int index)
        {
            if (extension == null)
            {
                Trace.Fail("extension is null");
                index = 0;
                return false;
            }

            if (extensionsHash.ContainsKey(extension))
            {
                index = extensionsHash[extension];
                return index != -1;
            }

            NativeMethods.SHFILEINFO info = new NativeMethods.SHFILEINFO();

            // USEFILEATTRIBUTES makes the shell answer from the name alone, so ".txt" becomes the
            // pattern "*.txt" and no such file needs to exist.
            IntPtr hIcon = NativeMethods.SHGetFileInfo("*" + extension, 0, ref info,
                Marshal.SizeOf(info),
                NativeMethods.SHGFI.SYSICONINDEX | NativeMethods.SHGFI.USEFILEATTRIBUTES | iconSizeFlag);

            bool found = hIcon != IntPtr.Zero;
            index = found ? info.iIcon : -1;
            extensionsHash[extension] = index;
            return found;
        }

        /// <summary>
        /// Returns null when the index is past the end of the shell list even after EnsureIndex has
        /// refreshed it.
        /// </summary>
        public System.Windows.Media.Brush GetBrush(int index)
        {
            if (!this.EnsureIndex(index))
            {
                return null;
            }

            return this.brushes[index];
        }

        public ImageSource GetImageSource(int index)
        {
            if (!this.EnsureIndex(index))
            {
                return null;
            }

            return this.images[index];
        }

        public ImageSource GetSpecialIcon(SpecialIcon icon)
        {
            int index;
            if (this.GetSpecialIconIndex(icon, out index))
            {
                return this.GetImageSource(index);
            }

            return null;
        }

        /// <summary>
        /// Returns at once if iconIndex is already cached. Otherwise it reads the system image list
        /// through the desktop PIDL and converts each icon from images.Count up to the list's
        /// current count, so icons added since the last call are picked up without redoing old
        /// ones. Reports whether iconIndex now has an entry.
        /// </summary>
        private bool EnsureIndex(int iconIndex)
        {
            if (iconIndex < this.images.Count)
            {
                return true;
            }

            IntPtr pidl;
            if (0 != NativeMethods.SHGetSpecialFolderLocation(IntPtr.Zero, NativeMethods.CSIDL.DESKTOP, out pidl))
            {
                return false;
            }

            NativeMethods.SHFILEINFO info = new NativeMethods.SHFILEINFO();
            IntPtr hIcon = NativeMethods.SHGetFileInfo(pidl, 0, ref info,
                Marshal.SizeOf(info),
                NativeMethods.SHGFI.PIDL | NativeMethods.SHGFI.SYSICONINDEX | iconSizeFlag);

            if (hIcon == IntPtr.Zero)
            {
                return false;
            }

            int iconCount = NativeMethods.ImageList_GetImageCount(hIcon);

            for (int i = images.Count; i < iconCount; i++)
            {
                IntPtr iconHandle = NativeMethods.ImageList_GetIcon(hIcon, i, NativeMethods.ILD.NORMAL);
                // ImageList_GetIcon creates a new icon, so its handle is destroyed once the copy
                // has been encoded.
                using (Icon icon = Icon.FromHandle(iconHandle))
                {
                    MemoryStream memStream = new MemoryStream();
                    // The icon is encoded to PNG in memory, and the stream is rewound so
                    // BitmapImage reads it from the start.
                    icon.ToBitmap().Save(memStream, ImageFormat.Png);
                    memStream.Position = 0;

                    BitmapImage bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.StreamSource = memStream;
                    bitmapImage.EndInit();
                    // Freezing makes the image and brush read-only, so they can be used from
                    // threads other than the one that built them.
                    bitmapImage.Freeze();
                    images.Add(bitmapImage);

                    ImageBrush brush = new ImageBrush(bitmapImage);
                    // The brush draws the icon at native size, left-aligned and vertically
                    // centred.
                    brush.Stretch = Stretch.None;
                    brush.AlignmentX = AlignmentX.Left;
                    brush.AlignmentY = AlignmentY.Center;
                    brush.Freeze();
                    brushes.Add(brush);
                }
                NativeMethods.DestroyIcon(iconHandle);
            }

            return iconIndex < this.images.Count;

        }
    }
}
