// Stand-in for the COM interface INMCFEventSubscription of NMCoFoundationLib (the maker's
// foundation engine): a running subscription; events stop once it is unsubscribed.
namespace NMCoFoundationLib
{
    public interface INMCFEventSubscription
    {
        void Unsubscribe();
    }
}
