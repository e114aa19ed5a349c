namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// A thumbnail returned by IThumbnailProvider.GetImdsThumbnails.
    /// </summary>
    public class SmmThumbnail
    {
    }
}
