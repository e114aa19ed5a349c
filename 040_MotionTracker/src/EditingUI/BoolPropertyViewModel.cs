/*
 * Exposes a boolean effect property to the editing UI. Reading Value passes straight through to
 * the wrapped FXPropertyBool, and writing a different value wraps the model change in one history
 * step. When the data-type template loads or unloads, a mouse-down preview handler is attached to
 * or detached from the template's BoolCheckBox toggle button.
 */
using MotionTracker.EditingView;
using SelleVan.Common;
using SelleVan.Editing;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace MotionTracker.EditingUI
{
    public sealed class BoolPropertyViewModel : PropertyBaseViewModel
    {
        public BoolPropertyViewModel(FXPropertyBool property, TreeViewItemViewModel propertyEffectItem)
            : base(property, propertyEffectItem)
        {
        }

        public bool Value
        {
            get
            {
                return ((FXPropertyBool)this.model).Value;
            }
            set
            {
                // An equal value returns early, so setting the current value again opens no
                // history step and raises no pre-change notification.
                if (this.Value != value)
                {
                    // Start, the pre-change notification and Commit surround the model write so
                    // that the change is recorded as one step, and the notification goes out
                    // before the value changes.
                    History.Start("Value", GetEffectPropertiesChangedAction(), true);
                    this.NotifyStartPropertyChange();
                    ((FXPropertyBool)this.model).Value = value;
                    History.Commit();
                }
            }
        }

        protected override void OnDataTypeUILoaded(object sender)
        {
            ToggleButton ToggleButton = ((FrameworkElement)sender).FindName("BoolCheckBox") as ToggleButton;
            // FindName gives null when the template has no element named BoolCheckBox, and the
            // as-cast gives null when that element is not a ToggleButton; in both cases nothing is
            // hooked.
            if (ToggleButton != null)
            {
                ToggleButton.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.toggleButton_PreviewMouseLeftButtonDown);
            }
        }

        protected override void OnDataTypeUIUnLoaded(object sender)
        {
            ToggleButton toggleButton = ((FrameworkElement)sender).FindName("BoolCheckBox") as ToggleButton;
            if (toggleButton != null)
            {
                // A new delegate for the same instance method compares equal to the one added on
                // load, so this removes that subscription.
                toggleButton.PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(this.toggleButton_PreviewMouseLeftButtonDown);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
