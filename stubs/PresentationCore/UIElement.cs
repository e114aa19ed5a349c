// Stand-in for WPF's UIElement (PresentationCore): an element's visibility, which the backup program's pipe reads
// from the main window.
namespace System.Windows
{
    public class UIElement
    {
        public Visibility Visibility { get; set; }
    }
}
