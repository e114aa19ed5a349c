/*
 * Links a slider on a log scale to a linear zoom factor, so each slider unit is a tenfold zoom
 * change. Moving the thumb sets ZoomFactor from Value, and setting ZoomFactor moves the thumb back
 * through the change callback, since each conversion inverts the other.
 */
namespace Elnolin.Views
{
    #region Namespace refereneces

    using System;
    using System.Windows;

    using Elnolin.Helper;

    #endregion

    public class ImageZoomSlider : VariableToolTipSlider
    {
        #region Construction/Destruction

        public static readonly DependencyProperty ZoomFactorProperty = DependencyProperty.Register(
            "ZoomFactor", typeof(double), typeof(ImageZoomSlider), new UIPropertyMetadata(1d, ZoomFactor_Changed));

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            Minimum = 0;
            // Value spans 0 to 2, giving zoom factors 0.1 to 10, or 10 % to 1000 %.
            Maximum = Math.Log10(100);
            LargeChange = 0.1;
            SmallChange = 0.05;
            // Value 1 matches the default ZoomFactor of 1.
            Value = 1;
        }

        #endregion

        // #################################################################
        #region Properties

        public double ZoomFactor
        {
            get
            {
                return (double)GetValue(ZoomFactorProperty);
            }

            set
            {
                SetValue(ZoomFactorProperty, value);
            }
        }

        #endregion

        // #################################################################
        #region Methods

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);
            // Value 1.5 gives 10^0.5, about 3.16.
            ZoomFactor = Math.Pow(10, Value - 1);
        }

        private void OnZoomFactorChanged(double newValue)
        {
            // Inverse of OnValueChanged's mapping: a factor of 0.5 gives a Value of about 0.70.
            Value = Math.Log10(newValue) + 1;
        }

        private static void ZoomFactor_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((ImageZoomSlider)sender).OnZoomFactorChanged((double)e.NewValue);
        }

        #endregion

        #region Overriden Methods

        protected override void ProcessAutoToolTipContent()
        {
            // Rounded to whole percent, so a factor of 3.16 shows as "316 %".
            AutoToolTip.Content = (100 * ZoomFactor).ToString("N0") + " %";
        }

        #endregion
    }
}
