namespace Elnolin.DeviceOperations
{
    /// <summary>
    /// The outcome of transcoding an item (ExportOperatingMediaItem.TranscodingResult). The hub's code
    /// reads no member of it.
    /// </summary>
    public class TranscodingResult
    {
    }
}
