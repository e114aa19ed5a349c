/*
 * Creates a menu separator whose only configurable behavior is a visibility binding; the data
 * context argument is ignored.
 */
using System.Windows;
using System.Windows.Controls;

namespace Elnolin.Sdk.Composition
{
    public class ContextMenuSeparatorFactory : IContextMenuItemFactory
    {
        public IUIElementBindings Bindings { get; set; }

        public Control Create(object dataContext)
        {
            var instance = new Separator();
            SetBindings(instance);
            return instance;
        }

        /// <summary>
        /// Only IsVisible is applied, converted from boolean to Visibility; IsEnabled in the
        /// bindings is ignored, and null Bindings leaves visibility untouched.
        /// </summary>
        private void SetBindings(FrameworkElement instance)
        {
            if (Bindings == null)
            {
                return;
            }

            if (Bindings.IsVisible != null)
            {
                ContextMenuItemFactory.SetBinding(instance, Bindings.IsVisible, UIElement.VisibilityProperty,
                    new BooleanToVisibilityConverter());
            }
        }

        public string AutomationId
        {
            get { return string.Empty; }
        }
    }
}
