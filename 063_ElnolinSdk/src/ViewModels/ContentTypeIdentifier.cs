namespace Elnolin.Sdk.ViewModels
{
    public static class ContentTypeIdentifier
    {
        /// <summary>
        /// Any ContentType
        /// </summary>
        public const string Any = "";

        /// <summary>
        /// Images and Videos
        /// </summary>
        public const string ImageVideo = "ContentType.ImageVideo";

        /// <summary>
        /// Images only
        /// </summary>
        public const string Image = "ContentType.Image";

        /// <summary>
        /// Videos only (Movies, TVShows, etc.)
        /// </summary>
        public const string Video = "ContentType.Video";

        /// <summary>
        /// Movies only
        /// </summary>
        public const string Movie = "ContentType.Movie";

        /// <summary>
        /// TVShow only.
        /// </summary>
        public const string TVShow = "ContentType.TVShow";

        /// <summary>
        /// Music only
        /// </summary>
        public const string Music = "ContentType.Music";

        /// <summary>
        /// Images and Videos (on external device)
        /// </summary>
        public const string DeviceImageVideo = "ContentType.DeviceImageVideo";

        /// <summary>
        /// Music (on external device)
        /// </summary>
        public const string DeviceMusic = "ContentType.DeviceMusic";

        /// <summary>
        /// Image only (on external device)
        /// </summary>
        public const string DeviceImage = "ContentType.DeviceImage";

        /// <summary>
        /// Video only (on external device)
        /// </summary>
        public const string DeviceVideo = "ContentType.DeviceVideo";

        /// <summary>
        /// Slideshow
        /// </summary>
        public const string Slideshow = "ContentType.Slideshow";

        /// <summary>
        /// QuickSlideshow
        /// </summary>
        public const string QuickSlideshow = "ContentType.QuickSlideshow";

        /// <summary>
        /// Images only (in databases - Photos)
        /// </summary>
        public const string Images = "ContentType.Images";

        /// <summary>
        /// Videos only (in databases - Videos)
        /// </summary>
        public const string Videos = "ContentType.Videos";


        /// <summary>
        /// Images only (on external device)
        /// </summary>
        public const string ExternalDeviceImages = "ContentType.ExternalDeviceImages";

        /// <summary>
        /// Video only (on external device)
        /// </summary>
        public const string ExternalDeviceVideo = "ContentType.ExternalDeviceVideo";

        /// <summary>
        /// Music (on external device)
        /// </summary>
        public const string ExternalDeviceMusic = "ContentType.ExternalDeviceMusic";

        /// <summary>
        /// QuickSlideshow
        /// </summary>
        public const string ExternalDeviceQuickSlideshow = "ContentType.ExternalDeviceQuickSlideshow";
    }
}
