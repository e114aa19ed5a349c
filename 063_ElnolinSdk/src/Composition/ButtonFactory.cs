/*
 * Builds a WPF button from settable properties, producing a fresh control on every Create call.
 * Subclasses swap the button type through CreateButton and the content through SetContent, while
 * Create fixes the order of steps: data context, style, automation, content, icons, tooltip,
 * bindings, then PostCreate and finally Name. Because bindings come after content and tooltip, a
 * binding on Content or ToolTip overrides Caption or ToolTip; PostCreate sees the fully configured
 * button and can still overwrite any of it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Elnolin.Sdk.Helper;

namespace Elnolin.Sdk.Composition
{
    public class ButtonFactory : IFactory<Control>
    {
        public string Caption { get; set; }
        
        public IButtonIconSet Icons { get; set; }

        public Style Style { get; set; }

        public string AutomationId { get; set; }
        public string AutomationName { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Runs once per created button, after every other setting except Name;
        /// TaskbarItems.AddToolTip returns a delegate meant for this slot.
        /// </summary>
        public Action<ButtonBase> PostCreate { get; set; }
        
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification="Needs to be set from outside.")]
        public IDictionary<DependencyProperty, BindingBase> Bindings { get; set; }

        public object ToolTip { get; set; }

        public object DataContext { get; set; }

        public virtual Control Create(object dataContext)
        {
            var button = CreateButton();

            SetDataContext(button, dataContext);
            // Style is assigned only when set, so a null Style leaves the button's default style
            // in place instead of clearing it.
            if (Style != null)
            {
                button.Style = Style;
            }
            SetAutomationProperties(button);
            SetContent(button);
            SetIcons(button);
            SetToolTip(button);
            SetBindings(button);

            if (PostCreate != null)
            {
                PostCreate(button);
            }
            
            if (button != null && !string.IsNullOrEmpty(Name))
            {
                button.Name = Name;
            }
            return button;
        }

        /// <summary>
        /// An explicit DataContext on the factory takes precedence over the argument; with both
        /// null the button inherits its data context from the visual tree.
        /// </summary>
        private void SetDataContext(ButtonBase button, object dataContext)
        {
            if (DataContext != null)
            {
                button.DataContext = DataContext;
            }
            else if (dataContext != null)
            {
                button.DataContext = dataContext;
            }
        }

        /// <summary>
        /// Override point for the button type; MenuButtonFactory and ToggleButtonFactory return
        /// their own ButtonBase subclasses here.
        /// </summary>
        protected virtual ButtonBase CreateButton()
        {
            return new Button();
        }

        private void SetToolTip(ButtonBase button)
        {
            if (ToolTip != null)
            {
                button.ToolTip = ToolTip;
            }
        }

        private void SetBindings(ButtonBase button)
        {
            if (Bindings == null)
            {
                return;
            }
            foreach (var binding in Bindings)
            {
                button.SetBinding(binding.Key, binding.Value);
            }
        }

        /// <summary>
        /// Each non-null Uri becomes a new BitmapImage handed to the matching ButtonHelper setter;
        /// null entries are skipped, so a set with only Default and Disabled leaves hover, pressed
        /// and checked unset.
        /// </summary>
        private void SetIcons(ButtonBase button)
        {
            if (Icons == null)
            {
                return;
            }

            if (Icons.Default != null)
            {
                ButtonHelper.SetButtonIconDefault(button, new BitmapImage(Icons.Default));
            }
            if (Icons.Disabled != null)
            {
                ButtonHelper.SetButtonIconDisabled(button, new BitmapImage(Icons.Disabled));
            }
            if (Icons.Hover != null)
            {
                ButtonHelper.SetButtonIconHover(button, new BitmapImage(Icons.Hover));
            }
            if (Icons.Pressed != null)
            {
                ButtonHelper.SetButtonIconPressed(button, new BitmapImage(Icons.Pressed));
            }
            if (Icons.Checked != null)
            {
                ButtonHelper.SetButtonIconChecked(button, new BitmapImage(Icons.Checked));
            }
        }
        
        protected virtual void SetContent(ButtonBase button)
        {
            if (button != null)
            {
                button.Content = Caption;
            }           
        }

        private void SetAutomationProperties(ButtonBase instance)
        {
            if (!string.IsNullOrEmpty(AutomationId))
            {
                AutomationProperties.SetAutomationId(instance, AutomationId);
            }
            if (!string.IsNullOrEmpty(AutomationName))
            {
                AutomationProperties.SetName(instance, AutomationName);
            }
        }
    }
}
