// Stand-in for the COM class NMCFGenericEvent of NMCoFoundationLib (the maker's foundation engine):
// an event with a name and the subscriber's context (the events made here carry no parameters).
namespace NMCoFoundationLib
{
    public class NMCFGenericEventClass : INMCFGenericEvent, INMCFNamedEvent
    {
        private string name;

        public INMCFEventContext Context { get; private set; }

        public string GetName()
        {
            return name;
        }

        public void SetEventName(string name)
        {
            this.name = name;
        }

        public void SetContext(INMCFEventContext context)
        {
            Context = context;
        }

        public object GetParameter(string name)
        {
            return null;
        }
    }
}
