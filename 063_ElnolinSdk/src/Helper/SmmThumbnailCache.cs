/*
 * Keeps one process-wide thumbnail cache and lets callers get, add and remove thumbnails by
 * local-file flag, file key and size, without building keys themselves.
 */
using Ellemex.Framework.SmmContracts;
using System.Windows.Media;

namespace Elnolin.Sdk.Helper
{
    public static class SmmThumbnailCache
	{
		private static ThumbnailCache<SmmThumbnailCacheKey> cache;

		static SmmThumbnailCache()
		{
			cache = new ThumbnailCache<SmmThumbnailCacheKey>(45);
		}

		public static ImageSource GetThumbnail(bool isLocalFile, long fileKey, ThumbnailSize size)
		{
			SmmThumbnailCacheKey key = new SmmThumbnailCacheKey { IsLocalFile = isLocalFile, FileKey = fileKey, Size = size };
			return cache.GetThumbnail(key);
		}

		public static void Add(bool isLocalFile, long fileKey, ThumbnailSize size, ImageSource thumbnail)
		{
			SmmThumbnailCacheKey key = new SmmThumbnailCacheKey() { IsLocalFile = isLocalFile, FileKey = fileKey, Size = size };
			cache.Add(key, thumbnail);
		}

		public static void Remove(bool isLocalFile, long fileKey, ThumbnailSize size)
		{
			SmmThumbnailCacheKey key = new SmmThumbnailCacheKey() { IsLocalFile = isLocalFile, FileKey = fileKey, Size = size };
			cache.Remove(key);
		}
	}

	/// <summary>
	/// The key is a struct, so its default equality compares all three fields; keys built
	/// separately in each method from the same values are equal.
	/// </summary>
	public struct SmmThumbnailCacheKey
	{
		public bool IsLocalFile { get; set; }
		public long FileKey { get; set; }
		public ThumbnailSize Size { get; set; }
	}
}
