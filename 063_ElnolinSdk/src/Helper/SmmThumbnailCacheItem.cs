/*
 * Holds one cached thumbnail with its cache key and the time it was last accessed; it has no
 * behavior.
 */
using System;
using System.Collections.Concurrent;
using System.Security.Permissions;
using System.Windows.Media;
using Nfx.MediaLibrary;
using Nfx.SmmBasics;


namespace Elnolin.Sdk.Helper
{
    public class SmmThumbnailCacheItem
    {
        public SmmThumbnailCacheKey Key { get; set; }
        public ImageSource Thumbnail { get; set; }
        public DateTime LastAccessTime { get; set; }
    }
}
