// Stand-in for the COM interface INMCFEvent of NMCoFoundationLib (the maker's foundation engine):
// an event handed to an event queue.
namespace NMCoFoundationLib
{
    public interface INMCFEvent
    {
    }
}
