// Stand-in for MSHTML's IHTMLEventObj: the event object handed to an HTML document event handler.
// The program's handlers only take it; no member of it is called.
namespace mshtml
{
    public interface IHTMLEventObj
    {
    }
}
