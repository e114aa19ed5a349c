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
    }
}
