/*
 * Backs a spin control whose value is a DateTime that moves one day per step. The click handlers
 * and the KeyDown handler share one path: they first move keyboard focus to SpinControl, then add
 * or subtract a day from SpinValue. A preview key handler discards any key that is not a digit, a
 * date separator, or an editing or navigation key.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// Interaction logic for DateSpinButton.xaml
    /// </summary>
    public partial class DateSpinButton
    {
        /// <summary>
        /// The metadata has no default and no coerce callback, so SpinValue starts at
        /// default(DateTime), which is DateTime.MinValue, and takes any date that is set.
        /// </summary>
        public static readonly DependencyProperty SpinValueProperty =
            DependencyProperty.Register("SpinValue", typeof (DateTime), typeof (DateSpinButton), new PropertyMetadata());

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof (double), typeof (DateSpinButton));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof (double), typeof (DateSpinButton));

        public static readonly DependencyProperty IntervalProperty =
            DependencyProperty.Register("Interval", typeof (double), typeof (DateSpinButton));

        public DateSpinButton()
        {
            InitializeComponent();
        }

        public DateTime SpinValue
        {
            get { return (DateTime) GetValue(SpinValueProperty); }
            set { SetValue(SpinValueProperty, value); }
        }

        public double Minimum
        {
            get { return (double) GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double) GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double Interval
        {
            get { return (double) GetValue(IntervalProperty); }
            set { SetValue(IntervalProperty, value); }
        }

        public double FormerValue;

        /// <summary>
        /// The value is cast to double and compared with Minimum and Maximum, both bounds
        /// inclusive. An out-of-range value returns FormerValue; an in-range value is stored in
        /// FormerValue and returned. Example: with Minimum 0, Maximum 10 and FormerValue 4, an
        /// input of 12 returns 4, and an input of 7 returns 7 and sets FormerValue to 7.
        /// </summary>
        internal static object ConstrainValueToRange(DependencyObject d, object value)
        {
            double newvalue = (double) value;

            var spinButtonCtrl = (DateSpinButton) d;

            if (newvalue < spinButtonCtrl.Minimum)
                return spinButtonCtrl.FormerValue;

            if (newvalue > spinButtonCtrl.Maximum)
                return spinButtonCtrl.FormerValue;

            spinButtonCtrl.FormerValue = (double) value;
            return newvalue;
        }

        private void ValueIncreaseClicked(object sender, RoutedEventArgs e)
        {
            // AddDays throws ArgumentOutOfRangeException if the result would pass
            // DateTime.MaxValue, or DateTime.MinValue as in a decrease from the default value. The
            // empty catch then leaves SpinValue unchanged.
            try
            {
                SetControlFocused();
                SpinValue = SpinValue.AddDays(1);
            }
            catch (Exception)
            {
            }
        }

        private void ValueDecreaseClicked(object sender, RoutedEventArgs e)
        {
            try
            {
                SetControlFocused();
                SpinValue = SpinValue.AddDays(-1);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Up and Down reuse the click handlers, which ignore their arguments, so passing nulls is
        /// enough. Setting Handled stops the arrow key from also moving focus or the caret.
        /// </summary>
        private void Control_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up)
            {
                ValueIncreaseClicked(null, null);
                e.Handled = true;
            }
            else if (e.Key == Key.Down)
            {
                ValueDecreaseClicked(null, null);
                e.Handled = true;
            }
        }

        private void Control_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SetControlFocused();
        }

        private void SetControlFocused()
        {
            // Focus is requested only when it is missing, so repeated clicks or held keys do not
            // refocus again and again.
            if (SpinControl != null && !SpinControl.IsFocused)
                SpinControl.Focus();
        }

        /// <summary>
        ///  Control textbox value change be changeable before setting value to SpinValue.
        /// </summary>
        private void TextValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //Allow only numeric key down event
            if (e.Key != Key.Delete && e.Key != Key.Back && e.Key != Key.D0 && e.Key != Key.D1 && e.Key != Key.D2 &&
                e.Key != Key.D3 && e.Key != Key.D4 && e.Key != Key.D5 && e.Key != Key.D6 && e.Key != Key.D7 &&
                e.Key != Key.D8 && e.Key != Key.D9 && e.Key != Key.NumPad0 && e.Key != Key.NumPad1 &&
                e.Key != Key.NumPad2 && e.Key != Key.NumPad3 && e.Key != Key.NumPad4 && e.Key != Key.NumPad5 &&
                e.Key != Key.NumPad6 && e.Key != Key.NumPad7 && e.Key != Key.NumPad8 && e.Key != Key.NumPad9 &&
                e.Key != Key.OemQuestion && e.Key != Key.Divide && e.Key != Key.OemMinus && e.Key != Key.Subtract &&
                e.Key != Key.OemPeriod && e.Key != Key.Decimal && e.Key != Key.Tab && e.Key != Key.Left &&
                e.Key != Key.Right && e.Key != Key.Up && e.Key != Key.Down && e.Key != Key.Home && e.Key != Key.End)
                e.Handled = true;
        }
    }
}
