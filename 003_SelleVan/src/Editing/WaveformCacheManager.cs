using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using SelleVan.Common;

namespace SelleVan.Editing
{
    /// <summary>
    /// One waveform cache per media file (or per file and length, for a file whose length is part
    /// of the key), in the waveform cache folder.
    /// </summary>
    public sealed class WaveformCacheManager
    {
        private static readonly WaveformCacheManager _instance = new WaveformCacheManager();
        private readonly Dictionary<string, WaveformCache> _caches = new Dictionary<string, WaveformCache>();

        private WaveformCacheManager()
        {
        }

        public static WaveformCacheManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The cache of the key; withDuration tells that the key holds the media length after the
        /// file name, which then goes into the cache's name as well.
        /// </summary>
        public WaveformCache this[string key, bool withDuration]
        {
            get
            {
                lock (_caches)
                {
                    string name = (withDuration ? "D_" : "F_") + Hash(key);
                    WaveformCache cache;
                    if (!_caches.TryGetValue(name, out cache))
                    {
                        cache = new WaveformCache(Path.Combine(AppData.WaveformCacheFolder, name));
                        _caches.Add(name, cache);
                    }
                    return cache;
                }
            }
        }

        private static string Hash(string key)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder builder = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(key.ToUpperInvariant())))
                {
                    builder.Append(b.ToString("x2"));
                }
                return builder.ToString();
            }
        }
    }
}
