namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// What a share sends: pictures and videos, music, or a slideshow.
    /// </summary>
    public enum ShareKind
    {
        Image,
        Music,
        Slideshow
    }
}
