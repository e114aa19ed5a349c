// Stand-in for the COM interface INMCFStringEnumerator of NMCoFoundationLib (the maker's
// foundation engine): a forward enumerator over strings.
namespace NMCoFoundationLib
{
    public interface INMCFStringEnumerator
    {
        bool MoveNext();

        string GetCurrent();
    }
}
