// Stand-in for MSHTML's HTMLDocumentEvents2_Event: the event source of an HTML document.
// The program keeps a reference of this type; no member of it is called.
namespace mshtml
{
    public interface HTMLDocumentEvents2_Event
    {
    }
}
