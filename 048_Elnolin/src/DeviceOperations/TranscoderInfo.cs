namespace Elnolin.DeviceOperations
{
    /// <summary>
    /// How an item is transcoded on its way to the target (ExportOperatingMediaItem.TranscoderInfo).
    /// The hub's code reads no member of it.
    /// </summary>
    public class TranscoderInfo
    {
    }
}
