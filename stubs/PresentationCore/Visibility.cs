// Stand-in for WPF's Visibility (PresentationCore), with WPF's values.
namespace System.Windows
{
    public enum Visibility : byte
    {
        Visible,
        Hidden,
        Collapsed
    }
}
