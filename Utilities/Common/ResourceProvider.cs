using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Utilities.Common
{
    /// <summary>
    /// Loads the program's strings and images by key ("IDS_…", "IMG_…") from the application's
    /// resources (the string tables merged into them). A key with no text gives the key itself.
    /// </summary>
    public static class ResourceProvider
    {
        /// <summary>The text under the key, or the key when there is none.</summary>
        public static string LoadString(string key)
        {
            return FindResource(key) as string ?? key;
        }

        /// <summary>The resource under the key, or the key when there is none.</summary>
        public static object LoadResource(string key)
        {
            return FindResource(key) ?? key;
        }

        /// <summary>The image under the key: an image resource, or one loaded from the URI the key names; null when there is none.</summary>
        public static ImageSource LoadImageSource(string key)
        {
            object resource = FindResource(key);
            if (resource is ImageSource)
                return (ImageSource)resource;
            string path = resource as string;
            if (string.IsNullOrEmpty(path))
                return null;
            try
            {
                return new BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>The text with every placeholder replaced by the value.</summary>
        public static string ReplacePlaceHolder(string text, string placeHolder, string value)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(placeHolder))
                return text;
            return text.Replace(placeHolder, value ?? string.Empty);
        }

        private static object FindResource(string key)
        {
            if (string.IsNullOrEmpty(key))
                return null;
            try
            {
                return FindApplicationResource(key);
            }
            catch (FileNotFoundException)
            {
                // No WPF on this runtime: there are no application resources.
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object FindApplicationResource(string key)
        {
            Application application = Application.Current;
            return application == null ? null : application.TryFindResource(key);
        }
    }
}
