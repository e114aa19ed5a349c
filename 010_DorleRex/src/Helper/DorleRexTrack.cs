/*
 * Tracking id and domain constants; const values compile into callers.
 */
namespace DorleRex.Helper
{
    public static class DorleRexTrack
    {
        public const string AppTrackingId = "YOUR_APP_TRACKING_ID";
        public const string Domain        = "www.ellemex.example";
    }
}
