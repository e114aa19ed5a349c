using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;

namespace Elnolin.Sdk.Composition
{
    /// <summary>
    /// Builds a context menu item from settable properties; each call to Create returns a new
    /// instance. The item shows Header, and its command, checked state, visibility and enabled state
    /// follow the Bindings.
    /// </summary>
    public class ContextMenuItemFactory : IContextMenuItemFactory
    {
        public string Header { get; set; }

        public IMenuItemBindings Bindings { get; set; }

        public string AutomationId { get; set; }

        public Control Create(object dataContext)
        {
            var instance = new MenuItem();
            if (dataContext != null)
            {
                instance.DataContext = dataContext;
            }

            if (!string.IsNullOrEmpty(AutomationId))
            {
                AutomationProperties.SetAutomationId(instance, AutomationId);
            }

            SetHeader(instance);
            SetBindings(instance);
            return instance;
        }

        /// <summary>
        /// Sets the text of the item; subclasses may show another header.
        /// </summary>
        protected virtual void SetHeader(MenuItem instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            instance.Header = Header;
        }

        /// <summary>
        /// Binds the property of the element. A converter, where given, is put in front of the
        /// binding's own (Binding) or replaces it (other binding kinds keep theirs). A null binding
        /// leaves the property as it is.
        /// </summary>
        public static void SetBinding(FrameworkElement instance, BindingBase binding, DependencyProperty property, IValueConverter converter)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            if (binding == null)
            {
                return;
            }

            var plainBinding = binding as Binding;
            if (converter != null && plainBinding != null)
            {
                var converted = new Binding
                {
                    Converter = FactoryHelper.GetCompositeConverter(plainBinding.Converter, converter),
                    ConverterParameter = plainBinding.ConverterParameter,
                    Mode = plainBinding.Mode,
                };
                if (plainBinding.Path != null)
                {
                    converted.Path = plainBinding.Path;
                }

                if (plainBinding.Source != null)
                {
                    converted.Source = plainBinding.Source;
                }
                else if (plainBinding.RelativeSource != null)
                {
                    converted.RelativeSource = plainBinding.RelativeSource;
                }
                else if (plainBinding.ElementName != null)
                {
                    converted.ElementName = plainBinding.ElementName;
                }

                binding = converted;
            }

            instance.SetBinding(property, binding);
        }

        private void SetBindings(MenuItem instance)
        {
            if (Bindings == null)
            {
                return;
            }

            SetBinding(instance, Bindings.Command, MenuItem.CommandProperty, null);
            SetBinding(instance, Bindings.CommandParameter, MenuItem.CommandParameterProperty, null);
            SetBinding(instance, Bindings.CommandTarget, MenuItem.CommandTargetProperty, null);
            SetBinding(instance, Bindings.IsCheckable, MenuItem.IsCheckableProperty, null);
            SetBinding(instance, Bindings.IsChecked, MenuItem.IsCheckedProperty, null);
            SetBinding(instance, Bindings.IsEnabled, UIElement.IsEnabledProperty, null);
            SetBinding(instance, Bindings.IsVisible, UIElement.VisibilityProperty, new BooleanToVisibilityConverter());
        }
    }
}
