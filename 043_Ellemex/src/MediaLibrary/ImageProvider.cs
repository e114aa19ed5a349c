/*
 * Supplies WPF bitmaps for media items: packaged placeholder thumbnails chosen by file type, and
 * frozen BitmapImage objects decoded from a file or pack URI or from a stream. Every loader uses
 * the OnLoad cache option, so decoding finishes before it returns, and then freezes the result.
 * CreateImageSourcePassingExceptions lets exceptions through; the other loaders trace them and
 * return null. Two separate string-keyed ThumbnailCache wrappers follow, and they differ in how
 * they handle a null image.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Media;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Ellemex.Duplicate.Helper;
using Ellemex.DuplicateManager;
using Ellemex.Duplicate;
using Elnolin.Sdk.Helper;

namespace Ellemex.MediaLibrary
{
	public static class ImageProvider
	{
		private const string UriSchemeResource = "pack";
		public static readonly Uri DefaultThumbnailUri = new Uri("pack://application:,,,/Ellemex.MediaLibrary;component/Resources/Icons/DefaultThumbnail.png");
		public static readonly Uri DefaultPhotoThumbnailUri = new Uri("pack://application:,,,/Ellemex.MediaLibrary;component/Resources/Icons/DefaultPhotoThumbnail.png");
		public static readonly Uri DefaultAudioThumbnailUri = new Uri("pack://application:,,,/Ellemex.MediaLibrary;component/Resources/Icons/DefaultMusicThumbnail.png");
		public static readonly Uri DefaultVideoThumbnailUri = new Uri("pack://application:,,,/Ellemex.MediaLibrary;component/Resources/Icons/DefaultVideoThumbnail.png");
		
		/// <summary>
		/// Static field initializers run in textual order, so these depend on the URI fields above
		/// being declared first. A failed load leaves the field null, because CreateImageSource
		/// traces the error and returns null instead of throwing.
		/// </summary>
		public static readonly BitmapImage DefaultThumbnail = CreateImageSource(DefaultThumbnailUri, false);
		public static readonly BitmapImage DefaultPhotoThumbnail = CreateImageSource(DefaultPhotoThumbnailUri, false);
		public static readonly BitmapImage DefaultAudioThumbnail = CreateImageSource(DefaultAudioThumbnailUri, false);
		public static readonly BitmapImage DefaultVideoThumbnail = CreateImageSource(DefaultVideoThumbnailUri, false);
		/// <summary>
		/// Points to the same instance as DefaultAudioThumbnail; no second load takes place.
		/// </summary>
		public static readonly BitmapImage DefaultMusicThumbnail = DefaultAudioThumbnail;

		public static Uri GetThumbnailUri()
		{
			return DefaultPhotoThumbnailUri;
		}

		public static ImageSource GetThumbnail(string path)
		{
			// Video is tested before music. Any other path, including an unknown extension, gets
			// the photo placeholder.
			if (FileExtensions.IsVideoFile(path)) return DefaultVideoThumbnail;
			else if (FileExtensions.IsMusicFile(path)) return DefaultAudioThumbnail;
			else return DefaultPhotoThumbnail;
		}

		public static BitmapImage CreateImageSource(Uri imageUri, bool refresh)
		{
			if (imageUri == null) return null;
			// Zero decode sizes keep the image at its natural pixel size.
			return CreateImageSource(imageUri, 0, 0, refresh);
		}

		/// <summary>
		/// Note the height-then-width parameter order, which is the reverse of the stream
		/// overloads.
		/// </summary>
		public static BitmapImage CreateImageSource(Uri imageUri, int decodePixelHeight, int decodePixelWidth, bool refresh)
		{
			if (imageUri == null) return null;
			
			try
			{
				// Only local files and pack resources are loaded. Any other scheme, such as http,
				// falls through and returns null without an exception.
				var isResource = imageUri.IsFile
					|| UriSchemeResource.Equals(imageUri.Scheme, StringComparison.OrdinalIgnoreCase);
				if (isResource)
				{
					var createOptions = BitmapCreateOptions.IgnoreColorProfile;
					if (refresh)
					{
						// Bypasses the WPF image cache, so a file that changed on disk under the
						// same URI is decoded again.
						createOptions |= BitmapCreateOptions.IgnoreImageCache;
					}
					
					var result = new BitmapImage();
					result.BeginInit();
					result.CacheOption = BitmapCacheOption.OnLoad;
					result.CreateOptions = createOptions;
					result.UriSource = imageUri;
					result.DecodePixelHeight = decodePixelHeight;
					result.DecodePixelWidth = decodePixelWidth;
					result.EndInit();
					result.Freeze();
					return result;
				}
			}
			catch (Exception ex)
			{
				MHStackTrace.Instance.Trace(ex);
			}
			return null;
		}

		public static BitmapImage CreateImageSource(Stream imageStream)
		{
			return CreateImageSource(imageStream, 0, 0);
		}

		public static BitmapImage CreateThumbnailImageSource(Stream imageStream)
		{
			if (imageStream == null) return null;
			try
			{
				// The stream is rewound before decoding, so it must be seekable. Setting Position
				// on a non-seekable stream throws, and the method then returns null.
				imageStream.Position = 0;
				var result = new BitmapImage();
				result.BeginInit();
				result.CacheOption = BitmapCacheOption.OnLoad;
				result.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
				result.StreamSource = imageStream;
				result.EndInit();
				result.Freeze();
				return result;
			}
			catch (Exception ex)
			{
				MHStackTrace.Instance.Trace(ex);
			}
			return null;
		}

		public static BitmapImage CreateImageSource(Stream imageStream, int decodePixelWidth, int decodePixelHeight)
		{
			try
			{
				return CreateImageSourcePassingExceptions(imageStream, decodePixelWidth, decodePixelHeight);
			}
			catch (Exception ex)
			{
				MHStackTrace.Instance.Trace(ex);
			}
			return null;
		}

		public static BitmapImage CreateImageSourcePassingExceptions(Stream imageStream, int decodePixelWidth, int decodePixelHeight)
		{
			if (imageStream == null)
			{
				throw new ArgumentNullException("imageStream");
			}
			
			// Throws for a non-seekable stream. Unlike the other loaders, this one does not set
			// IgnoreColorProfile.
			imageStream.Position = 0;
			var result = new BitmapImage();
			result.BeginInit();
			result.DecodePixelWidth = decodePixelWidth;
			result.DecodePixelHeight = decodePixelHeight;
			result.CacheOption = BitmapCacheOption.OnLoad;
			result.StreamSource = imageStream;
			result.EndInit();
			result.Freeze();
			return result;
		}
		
		private static System.Windows.Point dpi;
		public static System.Windows.Point Dpi
		{
			get
			{
				// An X of 0 marks the value as not yet read. The desktop window's DPI is measured
				// once and then reused.
				if (dpi.X == 0)
				{
					using (var g = System.Drawing.Graphics.FromHwnd(NativeMethods.GetDesktopWindow()))
					{
						dpi = new System.Windows.Point(g.DpiX, g.DpiY);
					}
				}
				return dpi;
			}
		}
	}
	
	internal static class ImageThumbnailCache
	{
		/// <summary>
		/// Each of the two wrappers holds its own cache, so an entry added here is not visible
		/// through ExifThumbnailCache.
		/// </summary>
		private static readonly ThumbnailCache<string> cache = new ThumbnailCache<string>(30);

		internal static bool Add(string fileID, ImageSource image)
		{
			// A null image is refused here with false, whereas ExifThumbnailCache.Add throws for
			// it.
			if(image == null)
			{
				return false;
			}
			cache.Add(fileID, image);
			return true;
		}

		internal static void Remove(string fileID)
		{
			cache.Remove(fileID);
		}
		
		internal static void ClearAll()
		{
			cache.ClearAll();
		}

		internal static ImageSource TryGetThumbnail(string fileID)
		{
			return cache.GetThumbnail(fileID);
		}

		internal static void CutDown(double reservedPercent)
		{
			cache.CutDown(reservedPercent);
		}
	}
	
	internal static class ExifThumbnailCache
	{
		private static readonly ThumbnailCache<string> cache = new ThumbnailCache<string>(30);

		internal static bool Add(string fileID, ImageSource image)
		{
			if (image == null)
			{
				throw new ArgumentNullException("image");
			}
			cache.Add(fileID, image);
			return true;
		}

		internal static void Remove(string fileID)
		{
			cache.Remove(fileID);
		}
		
		internal static void ClearAll()
		{
			cache.ClearAll();
		}

		internal static ImageSource TryGetThumbnail(string fileID)
		{
			return cache.GetThumbnail(fileID);
		}

		internal static void CutDown(double reservedPercent)
		{
			cache.CutDown(reservedPercent);
		}
    }
}
