using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// Interaction logic for SpinButton.xaml
    /// </summary>
    public partial class SpinButton
    {
        /// <summary>
        /// Custom<see cref="DependencyProperty"/> for property <see cref="SpinValue"/>.
        /// </summary>
        /// <remarks>
        /// The CoerceValueCallback added to the FrameworkPropertyMetadata is used to range check the
        /// value as it's provided.
        /// </remarks>
        public static readonly DependencyProperty SpinValueProperty =
            DependencyProperty.Register("SpinValue", typeof (double), typeof (SpinButton),
                new FrameworkPropertyMetadata(null, ConstrainValueToRange));

        /// <summary>
        /// Minimum and Maximum have no default set here, so both start at 0. Until they are set,
        /// any SpinValue other than 0 is coerced back to FormerValue.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof (double), typeof (SpinButton));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof (double), typeof (SpinButton));

        public static readonly DependencyProperty IntervalProperty =
            DependencyProperty.Register("Interval", typeof (double), typeof (SpinButton));

        /// <summary>
        /// Constructor. Note the call to InitializeComponent()
        /// </summary>
        public SpinButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Current, actual spin button value.
        /// </summary>
        public double SpinValue
        {
            get { return (double) GetValue(SpinValueProperty); }
            set { SetValue(SpinValueProperty, value); }
        }

        /// <summary>
        /// Minimum value for range checking.
        /// </summary>
        public double Minimum
        {
            get { return (double) GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        /// <summary>
        /// Maximum value for range checking.
        /// </summary>
        public double Maximum
        {
            get { return (double) GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// Interval by which to increment and decrement the value on clicks.
        /// </summary>
        public double Interval
        {
            get { return (double) GetValue(IntervalProperty); }
            set { SetValue(IntervalProperty, value); }
        }

        /// <summary>
        /// This holds the last value that passed the range check. Out-of-range values fall back to
        /// it.
        /// </summary>
        public double FormerValue;

        /// <summary>
        /// Restricts <see cref="SpinValue"/> to a valid range. If the
        /// supplied value is below <see cref="Minimum"/> or above
        /// <see cref="Maximum"/> then <see cref="FormerValue"/> is returned.
        /// Otherwise the value is remembered and returned.
        /// </summary>
        internal static object ConstrainValueToRange(DependencyObject d, object value)
        {
            //When the value is set to property we are no need to check whether it is a number or not. It's already checked before settting property.
            double newvalue = (double) value;

            // Any call that passes the check overwrites FormerValue, even calls made only to test
            // a value.
            var spinButtonCtrl = (SpinButton) d;

            if (newvalue < spinButtonCtrl.Minimum)
                return spinButtonCtrl.FormerValue;

            if (newvalue > spinButtonCtrl.Maximum)
                return spinButtonCtrl.FormerValue;

            spinButtonCtrl.FormerValue = (double) value;
            return newvalue;
        }

        /// <summary>
        /// Handles the <see cref="System.Windows.Controls.Primitives.ButtonBase.Click"/> routed event of the increase value  
        /// RepeatButton..The click handler is set via the
        /// <see cref="System.Windows.Controls.Primitives.ButtonBase.Click"/>
        /// attribute.
        /// </summary>
        private void ValueIncreaseClicked(object sender, RoutedEventArgs e)
        {
            SetControlFocused();
            // The candidate is coerced first, so a step past the bound falls back to FormerValue
            // instead of being clamped to the bound. Example: with Minimum 0, Maximum 10, Interval
            // 3 and SpinValue 9, the candidate 12 is out of range, so the value stays 9 and never
            // reaches 10.
            if ((double) ConstrainValueToRange(this, SpinValue + Interval) >= Minimum &&
                (double) ConstrainValueToRange(this, SpinValue + Interval) <= Maximum)
                SpinValue = (double) ConstrainValueToRange(this, SpinValue + Interval);
        }

        /// <summary>
        /// Handles the <see cref="System.Windows.Controls.Primitives.ButtonBase.Click"/> routed event of the decrease value  
        /// RepeatButton.The click handler is set via the
        /// <see cref="System.Windows.Controls.Primitives.ButtonBase.Click"/>
        /// attribute.
        /// </summary>
        private void ValueDecreaseClicked(object sender, RoutedEventArgs e)
        {
            SetControlFocused();
            // This mirrors the increase step. Example: with Minimum 0, Interval 3 and SpinValue 2,
            // the candidate -1 is out of range, so the value stays 2.
            if ((double) ConstrainValueToRange(this, SpinValue - Interval) >= Minimum &&
                (double) ConstrainValueToRange(this, SpinValue - Interval) <= Maximum)
                SpinValue = (double) ConstrainValueToRange(this, SpinValue - Interval);
        }

        /// <summary>
        /// Up and Down behave the same as clicking + and -. The event is marked handled so the text
        /// box caret and focus navigation do not react to these keys.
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
                e.Key != Key.Back)
                e.Handled = true;
        }
    }
}
