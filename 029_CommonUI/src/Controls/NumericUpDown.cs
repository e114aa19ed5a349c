using System.Windows;
using System.Windows.Controls;

namespace CommonUI.Controls
{
    /// <summary>
    /// Numeric entry control whose look comes from its default theme style; error visuals follow
    /// <see cref="CommonUI.Assists.NumericUpDownAssist"/>.HasValidationError.
    /// </summary>
    public class NumericUpDown : Control
    {
        static NumericUpDown()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NumericUpDown),
                new FrameworkPropertyMetadata(typeof(NumericUpDown)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // A flag set before the template existed is shown once the states are there.
            ApplyValidationError(CommonUI.Assists.NumericUpDownAssist.GetHasValidationError(this));
        }

        /// <summary>
        /// Moves the template to the "InvalidUnfocused" validation state, or back to "Valid".
        /// </summary>
        internal void ApplyValidationError(bool hasError)
        {
            VisualStateManager.GoToState(this, hasError ? "InvalidUnfocused" : "Valid", true);
        }
    }
}
