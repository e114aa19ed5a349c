/*
 * Lets callers add and remove custom WPF sidebar elements through paired calls.
 */
using System.Windows;

namespace Elnolin.Sdk.ViewModels
{
    public interface IAnnotationSidebar
    {
        void AddCustomSidebar(FrameworkElement panel);

        void RemoveCustomSidebar(FrameworkElement panel);
    }
}
