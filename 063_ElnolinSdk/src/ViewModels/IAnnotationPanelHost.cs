using System.ComponentModel;
using System.Windows;
using Ellemex.MediaLibrary;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// Raises PropertyChanged with the names in AnnotationPanelHostPropertyNames.
    /// </summary>
    public interface IAnnotationPanelHost : INotifyPropertyChanged
    {
        void AddAnnotationPanel(FrameworkElement panel);

        void RemoveAnnotationPanel(FrameworkElement panel);

        /// <summary>
        /// currently the selected item in the preview, only valid in preview case
        /// </summary>
        IUIMediaItem SelectedItem { get; }

        /// <summary>
        /// normalized zoom factor between 0 and 1
        /// </summary>
        double ZoomFactor { get; }

        /// <summary>
        /// Each rect converts to panel or display coordinates on request, so callers pick the space
        /// they need.
        /// </summary>
        IAnnotationPanelRect DisplayRect { get; }

        IAnnotationPanelRect PanelRect { get; }

        IAnnotationPanelRect VisiblePanelRect { get; }
    }

    public interface IAnnotationPanelRect
    {
        Rect ToPanelCoordinates();

        Rect ToDisplayCoordinates();
    }
}
