namespace Elnolin.Helper
{
    /// <summary>
    /// The medium in a disc drive as an item of the disc view (IDiscItemViewModel.Item). The hub's
    /// code reads no member of it.
    /// </summary>
    public class DiscMediaItem
    {
    }
}
