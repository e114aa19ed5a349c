/*
 * A view mode selector that also handles being clicked.
 */
namespace Elnolin.Sdk.Composition
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;

    public interface IClickableViewModeSelector : IViewModeSelector
    {
        void HandleSelectorClicked();
    }
}
