// Stand-in for the COM class NOSUsageStatisticsLib.NOSMarketingCollectApplicationInfoClass. There is
// no statistics service here: the reports are taken and sent nowhere.
namespace NOSUsageStatisticsLib
{
    public class NOSMarketingCollectApplicationInfoClass : INOSMarketingCollectApplicationInfo
    {
        public void ApplicationWasStarted(uint applicationId)
        {
        }

        public void ApplicationWasClosed(uint applicationId)
        {
        }
    }
}
