using System;
using System.Linq;

namespace MediaController.PlayTo
{
    public interface IPlayToClientDeviceCapabilities
    {
        /// <summary>
        /// A device should be checked for every capability before doing the related step. Unknown
        /// values count as not supported.
        /// </summary>
        bool HasClientDeviceCapability(ClientDeviceCapability capability);
    }

    public enum ClientDeviceCapability : int
    {
        /// <summary>
        /// Values are grouped into ranges: 100+ device type, 200s resource and MediaObject shaping,
        /// 400s HTTP, and 1000+ content filters and polling.
        /// </summary>
        None = 0,

        // Scope: Global
        // Purpose: UPnP device is a standalone device (not a computer, mobile phone or something like that)
        IsStandaloneDevice = 100 + 1,

        /// <summary>
        /// Scope: Global
        /// Purpose: Simplifies UPnpMediaClass
        /// </summary>
        SimplifyUPnPMediaClasses = 200,

        /// <summary>
        /// Scope : MediaObject
        /// Indicates to disable MIME type translation for DLNA Devices.
        /// </summary>
        DisableDlnaMimeTypeTranslation = 201,

        /// <summary>
        /// Scope : MediaObject
        /// Indicates to disable DLNA Profile Names.
        /// </summary>
        DisableDlnaProfileNames = 202,

        /// <summary>
        /// Scope: MediaObject
        /// Purpose: Remove UPnP (not DLNA) thumbnails
        /// </summary>
        DisableThumbnails = 203,

        /// <summary>
        /// Scope: MediaObject
        /// Purpose: Don't pass multiple resources per MediaObject to the device.
        /// Only pass the best resource.
        /// </summary>
        DisableMultiplePlaybackResources = 204,

        /// <summary>
        /// Scope: MediaObject
        /// Purpose: Remove Thumbnail Resources from MediaObject (TV's can only process
        /// one thumbnail.
        /// </summary>
        DisableThumbnailResources = 205,

        /// <summary>
        /// Scope: MediaObject
        /// Purpose: Filter subtitle resources
        /// </summary>
        DisableSubtitleResources = 206,

        /// <summary>
        /// Scope: MediaObject
        /// Purpose: If the client supports the protocolInfo of a MediaObject resource,
        /// then remove that information. This is a workaround for DLNA TV's which do not
        /// always support the correct protocolInfo. SHOULD BECOME OBSOLETE AS SOON AS BUGS
        /// ARE FIXED.
        /// </summary>
        FilterResourcesByProtocolInfo = 207,

        /// <summary>
        /// Scope: MediaObject
        /// Purpose: removes the MediaObject (for all client devices with this capability!)
        /// from the container before the DIDL is sent to the client device.
        /// </summary>
        HideObjectsWithoutResources = 210,

        /// <summary>
        /// Scope: MediaObject
        /// Purpose: Simplify specific Uris of MediaObject resources
        /// </summary>
        SimplifyUris = 220,

        /// <summary>
        /// Scope: Global
        /// Purpose: If a device signals this capability, we need to give him a bit more
        /// time after he starts playing until we can start with any further action.
        /// </summary>
        HasLongStartupTime = 221,

        /// <summary>
        /// set to true for client device of type samsung b series 2012 whatever
        /// </summary>
        NeedStopBeforeApplyPlaylistWhenPlaying = 222,

        /// <summary>
        /// Some TVs use the setAVTransport* action to enter the standby mode 
        /// even if the device is re-activated in the same century.
        /// 
        /// Example problems for TVs which signal this capability:
        /// (*) they do not want to re-play a paused video without 
        ///     re-setting the translation, just pausing and resuming
        ///     does not work
        /// (*) set Volume, Mute and speed are ignored after the first
        ///     setAVT**
        /// </summary>
        NeedsSetAVTransportUriEveryTime = 223,

        /// <summary>
        /// Scores: MediaObject
        /// Purpose: Remove audio thumbnails from certain devices
        /// </summary>
        DisableAudioThumbnails = 250,

        /// <summary>
        /// Scores: MediaObject
        /// Purpose: Remove video thumbnails
        /// </summary>
        DisableVideoThumbnails = 251,

        /// <summary>
        /// Scores: MediaObject
        /// Purpose: Remove image thumbnails
        /// </summary>
        DisableImageThumbnails = 252,

        /// <summary>
        /// Scope: Global
        /// Purpose: Disable the use of HTTP transfer encoding "chunked"
        /// </summary>
        DisableHttpChunkedCoding = 400,

        /// <summary>
        /// Scope: Global
        /// Purpose: Disable the HTTP Range Header support (RFC2616)
        /// </summary>
        DisableHttpRangeSupport = 401,

        /// <summary>
        /// Scope: Global
        /// Purpose: Disable DLNA HTTP headers
        /// </summary>
        DisableHttpDlnaHeaders = 402,

        /// <summary>
        /// Scope: Filter
        /// Filter audio items from display.
        /// </summary>
        FilterAudioContent = 1000,

        /// <summary>
        /// Scope: Filter
        /// Filter video items from display.
        /// </summary>
        FilterVideoContent = 1001,

        /// <summary>
        /// Scope: Filter
        /// Filter image items from display.
        /// </summary>
        FilterImageContent = 1002,

        /// <summary>
        /// Scope: Filter
        /// Filter Playlist items from display (MP3 and video playlists).
        /// </summary>
        FilterPlaylists = 1003,

        /// <summary>
        /// Scope: Filter
        /// Filter internet space items from display.
        /// </summary>
        FilterOnlineContent = 1004,

        /// <summary>
        /// Scope: Polling
        /// Purpose: Request device with this capability to poll for
        /// LastChange Events if the device does not support notification events
        /// </summary>
        PollingLastChangeEvent = 1005,

        /// <summary>
        /// Scope: Global
        /// Purpose: the device is a mobile one near the user (the hub's player waits for it as for a
        /// mobile device). The player names it; its number follows the last.
        /// </summary>
        ProximityAware = 1006
    }
}
