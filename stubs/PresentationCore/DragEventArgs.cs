// Stand-in for WPF's DragEventArgs (PresentationCore): the drag-and-drop hooks of the SDK's browsing view models
// take it; no drag happens here.
namespace System.Windows
{
    public sealed class DragEventArgs : RoutedEventArgs
    {
    }
}
