/*
 * String constants for publish content views, all prefixed with PublishContentViewMode.; the value
 * of ImageVideo joins its two parts with an ampersand.
 */
namespace Elnolin.ViewModels
{
    public static class PublishContentViewMode
    {
        public const string Image = "PublishContentViewMode.Image";
        public const string Video = "PublishContentViewMode.Video";
        public const string ImageVideo = "PublishContentViewMode.Image&Video";
        public const string Slideshow = "PublishContentViewMode.Slideshow";
        public const string Music = "PublishContentViewMode.Music";
    }
}
