/*
 * Holds the property names used in change notifications, each spelled exactly like the matching
 * IAnnotationPanelHost property, so handlers can compare PropertyName against these constants.
 */
namespace Elnolin.Sdk.ViewModels
{
    public static class AnnotationPanelHostPropertyNames
    {
        public const string SelectedItem = "SelectedItem";
        public const string ZoomFactor = "ZoomFactor";
        public const string DisplayRect = "DisplayRect";
        public const string PanelRect = "PanelRect";
        public const string VisiblePanelRect = "VisiblePanelRect";
    }
}
