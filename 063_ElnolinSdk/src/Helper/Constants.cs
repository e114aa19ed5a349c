namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Names the Wi-Fi device sync compares with (WebdavDevice).
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Part of the host name of an Apple phone.
        /// </summary>
        public const string Iphone = "iPhone";

        /// <summary>
        /// The media type a WebDAV device's "Photo" folder stands for (WebdavDevice's folder map).
        /// </summary>
        public const string Picture = "picture";
    }
}
