// Stand-in for the COM interface INMCFGenericEvent of NMCoFoundationLib (the maker's foundation
// engine): an event that carries named parameters.
namespace NMCoFoundationLib
{
    public interface INMCFGenericEvent : INMCFEvent
    {
        /// <summary>The value of the named parameter; null when the event has none of that name.</summary>
        object GetParameter(string name);

        /// <summary>Gives the event its name (the name an <see cref="INMCFNamedEvent"/> reports).</summary>
        void SetEventName(string name);

        /// <summary>Hands the event the subscriber's context.</summary>
        void SetContext(INMCFEventContext context);
    }
}
