/*
 * Holds two tracking ID strings and one domain string as compile-time constants.
 */
namespace Elnolin.Sdk.Helper
{
    public static class MediaHomeTrack
    {
        public const string MediaHomeTrackingId = "UA-00000000-1";
        public const string MediaBrowserTrackingId = "UA-00000000-2";

        public const string Domain = "www.vendor.example";
    }
}
