using System;

namespace MediaHub.Sdk.Helper
{
    /// <summary>
    /// Gives the pack URI of an SDK image by its id; the images ship with MediaHub.Sdk under Resources/Icons.
    /// </summary>
    public static class ImageResourceHelper
    {
        public static Uri GetImageResource(ImageResource resource)
        {
            return new Uri("pack://application:,,,/MediaHub.Sdk;component/Resources/Icons/" + resource.ToString().ToLowerInvariant() + ".png");
        }
    }
}
