/*
 * Static helpers for the asset manager: finding an existing Asset for a file path by searching the
 * category singletons, adding graphic and music assets to them, building cache keys from a file's
 * path, write time and size, hashing strings, and reading a COM IStream into a WPF BitmapFrame.
 * TryGetAsset is the main lookup path. It searches the given MediaCategory, then the Music,
 * Graphics, SampleFile and GraphicObject categories through GetMediaAsset, and only then asks
 * MediaAssetManager, adding an asset found there to the MediaCategory. All category access goes
 * through CategoryManager.Instance, so these methods read and change shared state.
 * GetFileCacheName and both GetFileAssetCheckSum overloads end in GetMD5Value.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Threading;
using System.Windows;
using System.Security.Cryptography;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices.ComTypes;
using SelleVan.Common;
using MediaFile = SelleVan.AssetsManager.FileAsset;
using SelleVan.Assets;
using SelleVan.Assets.Interface;


namespace SelleVan.AssetsManager
{
    /// <summary>
    /// The helper of media files
    /// </summary>
    public static class AssetHelper
    {
        /// <summary>
        /// Backing field for AssetDispathcer; it stays null until the property is first read.
        /// </summary>
        private static Dispatcher _assetDispatcher;

        /// <summary>
        /// Gets the dispatcher of management.
        /// </summary>
        public static Dispatcher AssetDispathcer
        {
            get
            {
                // The dispatcher thread is created on the first read only; later reads return the
                // same instance.
                if (_assetDispatcher == null)
                {
                    _assetDispatcher = DispatcherHelper
                        .CreateDispatcher("NVAssetDispatcher Thread");
                }

                return _assetDispatcher;
            }
        }

        /// <summary>
        /// A null asset is ignored; otherwise the asset goes into the GraphicObject category's
        /// groups.
        /// </summary>
        public static void AddGraphicAsset(GraphicsAsset asset)
        {
            if(asset == null)
            {
                return;
            }

            GraphicsAsset ga = asset;
            Category objCategory = CategoryManager.Instance.GetCategory(CategoryType.GraphicObject);

            foreach (StaticGroup g in objCategory.Groups)
            {
                if (g == null)
                {
                    continue;
                }

                // Plain string equality, so the match is case-sensitive. Every group with that
                // name gets the asset, and none gets it if no name matches.
                if (g.Name == ga.SubGroupName)
                {
                    g.Assets.Add(ga);
                }
            }
        }

        /// <summary>
        /// If CategoryManager has no sample music provider, the asset is dropped without notice.
        /// </summary>
        public static void AddMusicAsset(Asset asset)
        {
            SampleMusicProvider sampleMusic = CategoryManager.Instance.SampleMusicProvider;
            if (sampleMusic != null)
            {
                sampleMusic.MusicList.Add(asset);
            }
        }

        /// <summary>
        /// Searches categories in a fixed order (Music, Graphics, SampleFile, GraphicObject) and
        /// returns the first match, or null for an empty path or a file that is not on disk.
        /// </summary>
        private static Asset GetContentAsset(string fullName)
        {
            if(string.IsNullOrEmpty(fullName) || !File.Exists(fullName))
            {
                return null;
            }

            Asset ret = null;

            if(ret == null)
            {
                ret = GetMediaAsset(CategoryType.Music, fullName);
            }

            if(ret == null)
            {
                ret = GetMediaAsset(CategoryType.Graphics, fullName);
            }

            if (ret == null)
            {
                ret = GetMediaAsset(CategoryType.SampleFile, fullName);
            }

            if (ret == null)
            {
                ret = GetMediaAsset(CategoryType.GraphicObject, fullName);
            }

            return ret;
        }


        /// <summary>
        /// Try get asset from media category:
        ///     1) search the asset from media category(in mediacategory)
        ///     2) search the asset from other category(Music, Title, Graphics, transition, Sample)
        ///     3) Check system file, create new asset instant
        /// </summary>
        public static Asset TryGetAsset(MediaCategory mediaCategory, string fullName, bool castMissingFile)
        {
            // The file must exist before any category is searched, so a path to a deleted file
            // returns null even if an asset for it is still listed.
            if (!File.Exists(fullName))
            {
                return null;
            }

            FileAsset ret = null;

            // The category searches run only when a MediaCategory is given; with null, lookup goes
            // straight to MediaAssetManager.
            if (mediaCategory != null)
            {
                //get asset from user category
                ret = mediaCategory.GetMediaFileAssetSearchAll(fullName);

                if (ret == null)
                {
                    //Try get from backgroud and music category
                    ret = GetContentAsset(fullName) as FileAsset;
                }
            }

            if (ret == null)
            {
                ret = MediaAssetManager.Instant.TryGetMediaAsset(fullName);

                //just add asset to the mediacategory
                if (ret != null && mediaCategory != null)
                {
                    // Only assets obtained from MediaAssetManager are added, so the next call for
                    // the same path finds them in the category itself.
                    mediaCategory.AddMediaAsset(ret);
                }
            }

            return ret;
        }

        /// <summary>
        /// Find asset in the category by file path.
        /// </summary>
        private static Asset GetMediaAsset(CategoryType categoryType, string fullName)
        {
            // Returns the first asset in any group of the category whose path matches, or null if
            // the category is absent.
            Category cat = CategoryManager.Instance.GetCategory(categoryType);
            if (cat == null)
            {
                return null;
            }

            foreach(StaticGroup g in cat.Groups)
            {
                foreach(Asset asset in g.Assets)
                {
                    string assetFileName = null;
                    // GraphicsAsset keeps its own FullName; every other asset is read as a
                    // FileAsset.
                    if(asset as GraphicsAsset != null)
                    {
                        assetFileName = (asset as GraphicsAsset).FullName;
                    }
                    else
                    {
                        assetFileName = (asset as FileAsset).FullName;
                    }

                    // Ordinal ignore-case comparison, so "C:\A.MP4" matches "c:\a.mp4".
                    if (string.Compare(assetFileName, fullName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return asset;
                    }
                }
            }

            return null;
        }

        internal static string GetFileCacheName(string filePath, bool removeDuration = false)
        {
            return GetFileAssetCheckSum(filePath, removeDuration);
        }

        /// <summary>
        /// Builds the key from the original filePath plus the file's UTC last-write time and
        /// length, so editing or resizing the file yields a new key. Returns null for an empty
        /// path, a missing file, or an ArgumentException or IOException while reading file info.
        /// </summary>
        internal static string GetFileAssetCheckSum(string filePath, bool removeDuration = false)
        {
            string path = filePath;
            if (!string.IsNullOrEmpty(path))
            {
                if (removeDuration)
                {
                    // With removeDuration, everything from the last underscore is cut off to find
                    // the file on disk: "D:\s\clip_30" is checked as "D:\s\clip".
                    int index = path.LastIndexOf('_');
                    if (index > 0)
                    {
                        path = path.Substring(0, index);
                    }
                }

                if (!File.Exists(path))
                {
                    return null;
                }
            }
            else
            {
                return null;
            }

            try
            {
                FileInfo info = new FileInfo(path);
                if (info == null)
                {
                    return null;
                }

                // The hashed text starts with filePath as passed, not the trimmed path, so
                // "clip_30" and "clip_60" give different keys for the same file.
                StringBuilder sb = new StringBuilder(filePath);
                sb.Append(info.LastWriteTimeUtc);
                sb.Append(info.Length);

                return GetMD5Value(sb.ToString());
            }
            catch (ArgumentException)
            {
                return null;
            }
            catch (IOException)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the key from the asset's stored FullName, LastWriteTime and Size without touching
        /// the disk.
        /// </summary>
        internal static string GetFileAssetCheckSum(FileAsset asset)
        {
            if(asset == null || asset.FullName == null)
            {
                return null;
            }

            // An unset write time (DateTime's default value) or an undefined media type means the
            // asset has not been described yet, so no key is made.
            if(asset.LastWriteTime == new DateTime() || asset.MediaType == MediaTypes.Undefine)
            {
                return null;
            }

            StringBuilder sb = new StringBuilder(asset.FullName);
            sb.Append(asset.LastWriteTime);
            sb.Append(asset.Size);

            return GetMD5Value(sb.ToString());
        }

        /// <summary>
        /// Hashes the text's bytes in the system default encoding and returns the digest as
        /// uppercase hex with no dashes, 32 characters for MD5.
        /// </summary>
        public static String GetMD5Value(string source)
        {
            string hash = string.Empty;
            try
            {
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] bytes = Encoding.Default.GetBytes(source);
                byte[] result = md5.ComputeHash(bytes);
                String hex = BitConverter.ToString(result);
                hash = hex.Replace("-", "");
            }
            catch
            {
                // If MD5 cannot be created or run, SHA-256 is tried instead, giving a 64-character
                // hex string.
                try
                {
                    SHA256Cng sha256 = new SHA256Cng();
                    byte[] bytes = Encoding.Default.GetBytes(source);
                    byte[] result = sha256.ComputeHash(bytes);
                    String hex = BitConverter.ToString(result);
                    hash = hex.Replace("-", "");
                }
                catch
                {
                    // Last resort: the string's own hash code as decimal text, which is not stable
                    // between runs.
                    hash = source.GetHashCode().ToString();
                }
            }
            return hash;
        }

        /// <summary>
        /// Gets the bitmap frame.
        /// </summary>
        /// <param name="imageStream">The image stream.</param>
        /// <returns>return the frame</returns>
        /// <exception cref="InvalidOperationException">Not exist frame</exception>
        public static BitmapFrame StreamToFrame(IStream imageStream)
        {
            if (imageStream == null)
            {
                throw new ArgumentNullException("imageStream");
            }

            STATSTG pstat;
            // Stat fills cbSize with the stream's length, which sizes the buffer so the whole
            // stream is read in one call.
            imageStream.Stat(out pstat, 0);

            byte[] streamByte = new byte[pstat.cbSize];

            imageStream.Read(streamByte, (int)pstat.cbSize, IntPtr.Zero);

            // The bytes are decoded from a MemoryStream, so the result does not depend on the COM
            // stream afterwards.
            return BitmapFrame.Create(new MemoryStream(streamByte));
        }

        public static string GetSampleFileID(string filePath)
        {
            // Cuts the file name at its first underscore and drops the extension:
            // "C:\s\clip_PAL.mp4" gives "C:\s\clip".
            string path = System.IO.Path.GetDirectoryName(filePath);
            string name = System.IO.Path.GetFileNameWithoutExtension(filePath);

            int index = name.IndexOf('_');
            if (index < 0)
            {
                // With no underscore the path is returned unchanged, extension included.
                return filePath;
            }

            return path + @"\" + name.Substring(0, index);
        }

        /// <summary>
        /// Checks if the given media type is a movie option media asset type.
        /// </summary>
        /// <param name="type">The type of the specified media file.</param>
        /// <returns><c>true</c> if the given media type is a movie option media asset type, or <c>false</c> otherwise.</returns>
        public static bool IsMediaAsset(MediaTypes type)
        {
            // Music and audio match alone as well as in the combined flag value of their shared group.
            return type == MediaTypes.Video || type == MediaTypes.Image || type == MediaTypes.Music || type == MediaTypes.Audio || type == (MediaTypes.Music | MediaTypes.Audio);
        }
    }
}
