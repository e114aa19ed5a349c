// Stands in for the maker's usage analytics service: nothing is sent; each event is written to the
// program's debug log.
using BackItUp.NLogger;

namespace Utilities.Common
{
    /// <summary>
    /// Tracks the program's usage events.
    /// </summary>
    public static class AnalyticsHelper
    {
        public static void TrackErrorEvent(string category, string action, int errorCode)
        {
            LogHelper.DefaultLogger.DebugFormat("Analytics error event {0}/{1}: {2}", category, action, errorCode);
        }
    }
}
