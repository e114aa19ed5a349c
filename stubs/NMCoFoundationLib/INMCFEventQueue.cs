// Stand-in for the COM interface INMCFEventQueue of NMCoFoundationLib (the maker's foundation
// engine): the queue that a subscription pushes its events into.
namespace NMCoFoundationLib
{
    public interface INMCFEventQueue
    {
        bool GetNonBlockingMode();

        bool HasEvents();

        INMCFEvent PeekEvent();

        void PushEvent(INMCFEvent pEvent);

        void SetNonBlockingMode(bool vbNonBLockingMode);

        INMCFEvent WaitEvent(int nTimeOutMillis);
    }
}
