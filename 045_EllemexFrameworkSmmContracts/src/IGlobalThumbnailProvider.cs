namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Gives the thumbnails of media objects as files.
    /// </summary>
    public interface IGlobalThumbnailProvider
    {
    }
}
