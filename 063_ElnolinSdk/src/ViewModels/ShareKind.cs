namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// What a share sends: pictures and videos, music, or a slideshow.
    /// </summary>
    public enum ShareKind
    {
        Image,
        Music,
        Slideshow,

        // The names the hub's share views (BIUShareViewModelBase) use.
        Medias = Image,
        Musics = Music,
        Slideshows = Slideshow
    }
}
