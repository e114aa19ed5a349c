using NorveBex.View;

namespace NorveBex.ViewModel
{
    /// <summary>
    /// Makes the item that a click in the given edit mode places on the canvas.
    /// </summary>
    public interface ICanvasItemProvider
    {
        CanvasItem CreateItem(System.Windows.Controls.Canvas canvas, EditMode mode);
    }
}
