using System.Diagnostics.CodeAnalysis;

namespace Ellemex.DeviceManagerLibrary
{
    /// <summary>
    /// Device type enums, used when importing/transfering files.
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// The values are implicit and follow declaration order, so inserting a member renumbers
        /// every later one. Unknown is 0, the default value.
        /// </summary>
        Unknown,
        Rim,
        Nokia,
        SEPhone,
        PSP,
        PortableMediaPlayer,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pda")]
        Pda,
        MassStorage,
        DigitalCamera,
        Camcorder,
        CD,
        AppleDevice,
        IPhone,
        IPod,
        WifiDevice,
        DataDisc,
        CloudStorage,
        PCStorage,
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Pn")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pn")]
        UPnP,

        // The names the hub (MediaHub.Core) gives the same kinds: the device URI schemes tell these apart
        // (usb: MassStorage, wpd: PortableMediaPlayer, dcim/wia: DigitalCamera, as: AppleDevice).
        DiskDevice = MassStorage,
        WPD = PortableMediaPlayer,
        DCIM = DigitalCamera,
        DCIM_DCF = DigitalCamera,
        iOS = AppleDevice,
        iOSDevice = AppleDevice,
        Mobile_iPhone = IPhone,
        Mobile_iPhone3_3_3 = IPhone,
        Mobile_iPhone4_4_4 = IPhone,
        Wifi = WifiDevice,

        // Kinds the hub tells apart that no device URI names yet.
        Mobile_Android = UPnP + 1,
        Mobile_Windows7,
        WP8,
        Windows8Camera,
    }
}
