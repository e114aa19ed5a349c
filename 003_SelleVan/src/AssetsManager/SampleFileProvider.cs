using System;
using System.Collections.Generic;
using SelleVan.Common;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// The sample videos and pictures shipped with the program. Each entry may say which
    /// resolution (SD/HD), TV standard (NTSC/PAL) and aspect ratio (4:3/16:9) it is made for; a
    /// movie of a format gets the entries that fit it (an entry that says nothing fits all).
    /// </summary>
    public class SampleFileProvider
    {
        private sealed class Entry
        {
            public string Path;
            public MediaTypes MediaType;
            public string Group;
            public AssetFormatFactor Factor;
            public FileAsset Asset;
        }

        private readonly List<Entry> _entries = new List<Entry>();
        private readonly object _locker = new object();

        public void ClearSampleFileLibrary()
        {
            lock (_locker)
            {
                _entries.Clear();
            }
        }

        public void AddToLibrary(string path, MediaTypes mediaType)
        {
            AddToLibrary(path, mediaType, null, AssetFormatFactor.None);
        }

        public void AddToLibrary(string path, MediaTypes mediaType, string group, AssetFormatFactor factor)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }
            lock (_locker)
            {
                _entries.Add(new Entry { Path = path, MediaType = mediaType, Group = group, Factor = factor });
            }
        }

        private static bool Fits(AssetFormatFactor factor, AssetFormat format)
        {
            bool isHd = format == AssetFormat.NTSC_16X9_HD || format == AssetFormat.PAL_16X9_HD
                || format == AssetFormat.NTSC_9X16_HD || format == AssetFormat.PAL_9X16_HD;
            bool isNtsc = format == AssetFormat.NTSC_4X3 || format == AssetFormat.NTSC_16X9_SD
                || format == AssetFormat.NTSC_16X9_HD || format == AssetFormat.NTSC_9X16_HD;
            bool is4X3 = format == AssetFormat.NTSC_4X3 || format == AssetFormat.PAL_4X3;
            if ((factor & AssetFormatFactor.Resolution) != 0 && ((factor & AssetFormatFactor.HD) != 0) != isHd)
            {
                return false;
            }
            if ((factor & AssetFormatFactor.VideoMode) != 0 && ((factor & AssetFormatFactor.Ntsc) != 0) != isNtsc)
            {
                return false;
            }
            if ((factor & AssetFormatFactor.AR) != 0 && ((factor & AssetFormatFactor.FourToThree) != 0) != is4X3)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Makes the file assets of the entries that fit the format (once per entry).
        /// </summary>
        public void PrepareSampleAssets(AssetFormat format)
        {
            List<Entry> entries;
            lock (_locker)
            {
                entries = _entries.FindAll(e => e.Asset == null && Fits(e.Factor, format));
            }
            foreach (Entry entry in entries)
            {
                FileAsset asset = MediaAssetManager.Instant.TryGetMediaAsset(entry.Path);
                if (asset != null)
                {
                    asset.IsSampleFile = true;
                    entry.Asset = asset;
                }
            }
        }

        /// <summary>
        /// The prepared sample assets of the media type that fit the format, in the order they
        /// were listed. A sample already in the given assets is returned as that asset.
        /// </summary>
        public IList<FileAsset> GetSampleFiles(AssetFormat format, MediaTypes mediaType, IList<Asset> existing)
        {
            List<FileAsset> result = new List<FileAsset>();
            lock (_locker)
            {
                foreach (Entry entry in _entries)
                {
                    if (entry.Asset == null || entry.MediaType != mediaType || !Fits(entry.Factor, format))
                    {
                        continue;
                    }
                    FileAsset asset = entry.Asset;
                    if (existing != null)
                    {
                        foreach (Asset item in existing)
                        {
                            FileAsset fileAsset = item as FileAsset;
                            if (fileAsset != null && string.Equals(fileAsset.FullName, entry.Path, StringComparison.OrdinalIgnoreCase))
                            {
                                asset = fileAsset;
                                break;
                            }
                        }
                    }
                    result.Add(asset);
                }
            }
            return result;
        }
    }
}
