using System.Windows;
using System.Windows.Controls;

namespace NorveBex.View
{
    /// <summary>
    /// The parts of the picture editor window that its view model draws on and renders.
    /// </summary>
    public interface IImageEditView
    {
        Canvas Canvas { get; }

        UIElement RenderRoot { get; }

        InkCanvas InkCanvas { get; }
    }
}
