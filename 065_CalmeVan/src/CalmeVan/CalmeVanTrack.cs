/*
 * Holds two string constants: an application tracking identifier and a domain.
 */
namespace CalmeVan
{
    public static class CalmeVanTrack
    {
        public const string AppTrackingId = "UA-XXXXXXXX-X";
        public const string Domain = "www.vendor.example";
    }
}
