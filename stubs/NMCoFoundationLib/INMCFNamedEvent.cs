// Stand-in for the COM interface INMCFNamedEvent of NMCoFoundationLib (the maker's foundation
// engine): an event known by its name (e.g. "NMT.Event.Completed..{...}").
namespace NMCoFoundationLib
{
    public interface INMCFNamedEvent : INMCFEvent
    {
        string GetName();
    }
}
