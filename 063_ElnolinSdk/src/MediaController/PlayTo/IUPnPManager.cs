/*
 * UPnP device management keyed by device id strings. It can refresh the device list and reset HTTP
 * cache info, and query a device's MP3 support, model description and protocol info. It can also
 * decide transcoding from metadata and media kind, and unregister a device or remove its timer.
 */
using Ellemex.Framework.SmmContracts;
using System.Diagnostics.CodeAnalysis;

namespace MediaController.PlayTo
{
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Pn")]
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pn")]
    public interface IUPnPManager
    {
        void RefreshDeviceList();

        void ResetHttpCacheInfo();

        bool IsSupportMP3(string deviceId);
            
        string GetDeviceModeDescription(string deviceId);

        bool GetDeviceProtocolInfo(string deviceId);

        bool AutoDetectTranscoding(IObjectMetadata originalMetadata, Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind mediaKindType);

        void UnregisterDevice(string deviceId);

        void RemoveDeviceTimer(string deviceId);
    }
}
