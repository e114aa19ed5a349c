using System.Globalization;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Elnolin.Helper
{
    /// <summary>
    /// A slider whose auto tool tip (shown while the thumb is dragged) gets its text from
    /// <see cref="ProcessAutoToolTipContent"/>, which subclasses override to show the value in their own form.
    /// </summary>
    public class VariableToolTipSlider : Slider
    {
        // The slider creates its auto tool tip on the first thumb drag and keeps it in this field.
        private static readonly FieldInfo autoToolTipField = typeof(Slider).GetField("_autoToolTip", BindingFlags.NonPublic | BindingFlags.Instance);

        public VariableToolTipSlider()
        {
            AutoToolTipPlacement = AutoToolTipPlacement.TopLeft;
        }

        /// <summary>
        /// The tool tip shown while the thumb is dragged; null until the first drag.
        /// </summary>
        protected ToolTip AutoToolTip
        {
            get { return autoToolTipField == null ? null : autoToolTipField.GetValue(this) as ToolTip; }
        }

        protected override void OnThumbDragStarted(DragStartedEventArgs e)
        {
            base.OnThumbDragStarted(e);
            UpdateAutoToolTip();
        }

        protected override void OnThumbDragDelta(DragDeltaEventArgs e)
        {
            base.OnThumbDragDelta(e);
            UpdateAutoToolTip();
        }

        /// <summary>
        /// Sets the tool tip's text: by default the value with <see cref="Slider.AutoToolTipPrecision"/> decimals.
        /// </summary>
        protected virtual void ProcessAutoToolTipContent()
        {
            AutoToolTip.Content = Value.ToString("N" + AutoToolTipPrecision.ToString(CultureInfo.InvariantCulture), CultureInfo.CurrentCulture);
        }

        private void UpdateAutoToolTip()
        {
            if (AutoToolTip != null)
            {
                ProcessAutoToolTipContent();
            }
        }
    }
}
