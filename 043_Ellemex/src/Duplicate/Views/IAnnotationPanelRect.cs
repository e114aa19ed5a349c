/*
 * Implementers return their own rectangle in panel or display coordinates.
 */
using System.Windows;

namespace Ellemex.Duplicate.Views
{
    public interface IAnnotationPanelRect
    {
        Rect ToPanelCoordinates();
        Rect ToDisplayCoordinates();
    }
}
