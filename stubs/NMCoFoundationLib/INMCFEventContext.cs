// Stand-in for the COM interface INMCFEventContext of NMCoFoundationLib (the maker's foundation
// engine): the caller's object that a subscription hands back with each of its events.
namespace NMCoFoundationLib
{
    public interface INMCFEventContext
    {
    }
}
