// Stand-in for the COM interface INMDSSubscribeEvents of NMDataServicesLib (the data-services
// engine): subscribes an event queue to the changes below a directory.
using NMCoFoundationLib;

namespace NMDataServicesLib
{
    public interface INMDSSubscribeEvents
    {
        INMCFEventSubscription SubscribeEvents(INMCFEventQueue queue, object context, SUBSCRIBE_EVENT_FLAGS flags);
    }
}
