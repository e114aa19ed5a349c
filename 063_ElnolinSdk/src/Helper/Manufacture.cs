/*
 * Holds device-kind label strings as constants. Each field's value is the text callers get, so
 * PortableMediaPlayer yields "WPD", not its own name.
 */
namespace Elnolin.Sdk.Helper
{
    public static class Manufacture
    {
        public const string MobilePhone = "Mobile Phone";

        public const string PortableMediaPlayer = "WPD";

        public const string Camera = "Camera";

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Usb")]
        public const string Usb = "USB";
        
        public const string Receiver = "Receiver";
    }
}
