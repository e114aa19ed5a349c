// Stand-in for the COM interface NOSUsageStatisticsLib.INOSMarketingCollectApplicationInfo (usage
// statistics: application start and close).
namespace NOSUsageStatisticsLib
{
    public interface INOSMarketingCollectApplicationInfo
    {
        void ApplicationWasStarted(uint applicationId);

        void ApplicationWasClosed(uint applicationId);
    }
}
