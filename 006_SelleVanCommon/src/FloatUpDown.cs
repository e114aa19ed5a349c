/*
 * Numeric spin control whose double Value is coerced into MinValue..MaxValue and, with
 * ForceIncrementCheck set, snapped to the nearest multiple of Increment. The Up and Down arrow
 * keys run class-wide routed commands that add or subtract Increment, and each resulting change
 * passes through the same coercion. Value and range changes recompute IsIncreasable and
 * IsDecreasable. A value change also pushes the new number to a data item when the Value binding
 * updates its source explicitly. The templated text box filters typed characters and refreshes its
 * text from its binding when it loses focus.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows.Automation.Peers;
using System.Windows.Data;

namespace SelleVan.Common
{
    [TemplatePart(Name = "PART_TextBox", Type = typeof(TextBox))]
    public class FloatUpDown : Control
    {
        #region Private Attrb

        /// <summary>
        /// Template text box found in OnApplyTemplate; null when the template has no PART_TextBox.
        /// </summary>
        private TextBox _textBox;

        #endregion

        #region Dependency Properties

        public static readonly DependencyProperty ValueProperty;
        public static readonly DependencyProperty MinValueProperty;
        public static readonly DependencyProperty MaxValueProperty;
        public static readonly DependencyProperty IncrementProperty;
        public static readonly DependencyProperty IsIncreasableProperty;
        public static readonly DependencyProperty IsDecreasableProperty;
        public static readonly DependencyProperty ExcludedValuesProperty;
        public static readonly DependencyProperty ForceIncrementCheckProperty;

        #endregion

        #region Routed UI Commands

        private static RoutedCommand _increaseCommand;
        private static RoutedCommand _decreaseCommand;

        #endregion

        #region Constructors

        static FloatUpDown()
        {
            // Value carries both the change callback and the coercion; MinValue and MaxValue
            // re-coerce Value when they change.
            ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(FloatUpDown), new FrameworkPropertyMetadata((double)0, new PropertyChangedCallback(OnValueChanged), new CoerceValueCallback(ValueCoerceCallback)));
            MinValueProperty = DependencyProperty.Register("MinValue", typeof(double), typeof(FloatUpDown), new UIPropertyMetadata(0.0, new PropertyChangedCallback(OnRangeChanged)));
            MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(double), typeof(FloatUpDown), new UIPropertyMetadata(double.MaxValue, new PropertyChangedCallback(OnRangeChanged)));
            IncrementProperty = DependencyProperty.Register("Increment", typeof(double), typeof(FloatUpDown), new UIPropertyMetadata(1.0));
            IsIncreasableProperty = DependencyProperty.Register("IsIncreasable", typeof(bool), typeof(FloatUpDown), new UIPropertyMetadata(true));
            IsDecreasableProperty = DependencyProperty.Register("IsDecreasable", typeof(bool), typeof(FloatUpDown), new UIPropertyMetadata(true));
            ExcludedValuesProperty = DependencyProperty.Register("ExcludedValues", typeof(List<int>), typeof(FloatUpDown), new UIPropertyMetadata(null));
            ForceIncrementCheckProperty = DependencyProperty.Register("ForceIncrementCheck", typeof(bool), typeof(FloatUpDown), new UIPropertyMetadata(false));

            // Commands are registered once per class, so every FloatUpDown handles Up and Down
            // itself without instance bindings.
            InitializeCommands();

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(FloatUpDown), new FrameworkPropertyMetadata(typeof(FloatUpDown)));
        }

        public FloatUpDown()
            : base()
        {
            // ExcludedValues defaults to null in metadata; this gives each control its own list so
            // instances do not share one.
            this.ExcludedValues = new List<int>();
        }

        #endregion

        #region Public Properties

        public double Value
        {
            get { return (double)this.GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FloatUpDown numericUpDown = (FloatUpDown)obj;
            numericUpDown.CheckUpDownStatus();

            try
            {
                // For a Value binding that writes to its source with UpdateSourceTrigger Explicit,
                // the new value is set by reflection onto the DataItem property named by
                // Path.Path. A dotted path makes GetProperty return null, so nothing is written in
                // that case.
                BindingExpression bindingExpr = numericUpDown.GetBindingExpression(FloatUpDown.ValueProperty);

                if (bindingExpr != null)
                {
                    if (bindingExpr.ParentBinding.Mode == BindingMode.TwoWay ||
                            bindingExpr.ParentBinding.Mode == BindingMode.OneWayToSource)
                    {
                        if (bindingExpr.ParentBinding.UpdateSourceTrigger == UpdateSourceTrigger.Explicit)
                        {
                            object bType = bindingExpr.DataItem;
                            if (bType != null)
                            {
                                System.Reflection.PropertyInfo bPInfo = bType.GetType().GetProperty(bindingExpr.ParentBinding.Path.Path);
                                if (bPInfo != null)
                                {
                                    bPInfo.SetValue(bType, numericUpDown.Value, null);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a type mismatch in SetValue, is passed to
                // NVTrace.ExceptionOutput, and the value change itself stands.
                NVTrace.ExceptionOutput(ex);
            }
        }

        private static object ValueCoerceCallback(DependencyObject obj, object value)
        {
            double newValue = (double)value;

            double minValue = (double)obj.GetValue(MinValueProperty);
            double maxValue = (double)obj.GetValue(MaxValueProperty);
            double inputValue = newValue;

            // Rounds to the nearest multiple of Increment, with halves going up: with Increment
            // 0.5, 1.3 leaves a remainder of about 0.3 and becomes 1.5, while 1.1 leaves about 0.1
            // and becomes 1.0.
            if ((bool)obj.GetValue(ForceIncrementCheckProperty))
            {
                double increment = (double)obj.GetValue(IncrementProperty);
                double deviation = newValue % increment;
                if (deviation != 0)
                    newValue += deviation >= increment / 2 ? increment - deviation : -deviation;
            }

            // Max is applied before min, so when MinValue exceeds MaxValue the result is MinValue:
            // with Min 10 and Max 5, 7 becomes 5 and then 10.
            if (newValue > maxValue)
            {
                newValue = maxValue;
            }

            if (newValue < minValue)
            {
                newValue = minValue;
            }

            return newValue;
        }

        private static void OnRangeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FloatUpDown numericUpDown = (FloatUpDown)obj;
            // Re-coercing first lets a narrowed range pull Value in before the flags are
            // recomputed from it.
            numericUpDown.CoerceValue(ValueProperty);
            numericUpDown.CheckUpDownStatus();
        }

        public double MinValue
        {
            get { return (double)this.GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public double MaxValue
        {
            get { return (double)this.GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public double Increment
        {
            get { return (double)this.GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        public bool IsIncreasable
        {
            get { return (bool)this.GetValue(IsIncreasableProperty); }
            set { SetValue(IsIncreasableProperty, value); }
        }

        public bool IsDecreasable
        {
            get { return (bool)this.GetValue(IsDecreasableProperty); }
            set { SetValue(IsDecreasableProperty, value); }
        }

        public List<int> ExcludedValues
        {
            get { return (List<int>)this.GetValue(ExcludedValuesProperty); }
            set { this.SetValue(ExcludedValuesProperty, value); }
        }

        public bool ForceIncrementCheck
        {
            get { return (bool)this.GetValue(ForceIncrementCheckProperty); }
            set { SetValue(ForceIncrementCheckProperty, value); }
        }

        #endregion

        #region Routed UI Commands Properties

        public static RoutedCommand IncreaseCommand
        {
            get { return _increaseCommand; }
        }

        public static RoutedCommand DecreaseCommand
        {
            get { return _decreaseCommand; }
        }

        #endregion

        #region Routed UI Commands

        private static void InitializeCommands()
        {
            // Initialize IncreaseCommand
            _increaseCommand = new RoutedCommand("IncreaseCommand", typeof(FloatUpDown));
            CommandManager.RegisterClassCommandBinding(typeof(FloatUpDown), new CommandBinding(_increaseCommand,
                new ExecutedRoutedEventHandler(OnIncreaseCommand)));
            CommandManager.RegisterClassInputBinding(typeof(FloatUpDown), new InputBinding(_increaseCommand, new KeyGesture(Key.Up)));

            // Initialize DecreaseCommand
            _decreaseCommand = new RoutedCommand("DecreaseCommand", typeof(FloatUpDown));
            CommandManager.RegisterClassCommandBinding(typeof(FloatUpDown), new CommandBinding(_decreaseCommand,
                new ExecutedRoutedEventHandler(OnDecreaseCommand)));
            CommandManager.RegisterClassInputBinding(typeof(FloatUpDown), new InputBinding(_decreaseCommand, new KeyGesture(Key.Down)));
        }

        /// <summary>
        /// sender is the control the class binding fired on; the as-check ignores anything else.
        /// </summary>
        private static void OnIncreaseCommand(object sender, ExecutedRoutedEventArgs e)
        {
            FloatUpDown numericUpDown = sender as FloatUpDown;

            if (numericUpDown != null)
            {
                numericUpDown.OnIncrease();
            }
        }

        private static void OnDecreaseCommand(object sender, ExecutedRoutedEventArgs e)
        {
            FloatUpDown numericUpDown = sender as FloatUpDown;

            if (numericUpDown != null)
            {
                numericUpDown.OnDecrease();
            }
        }

        #endregion


        #region Override Methods

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // Digit validation
            if (e.Text.Length > 0)
            {
                char currentCharacter = e.Text[0];
                bool isDigit = false;

                // Allows only ASCII digits, the decimal point and the minus sign without Shift, and
                // only the first character is tested.
                if ((currentCharacter >= '0' && currentCharacter <= '9' || currentCharacter == '.' || currentCharacter == '-') && Keyboard.Modifiers != ModifierKeys.Shift)
                {
                    isDigit = true;
                }

                if (!isDigit)
                    e.Handled = true;

                // This limit applies to the text of one input event, not to the text box's
                // content.
                if (e.Text.Length > 10)
                    e.Handled = true;
            }

            // Rejected input is marked handled, so the character does not reach the text box.
            if (!e.Handled)
                base.OnPreviewTextInput(e);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Unhooking the previous text box first keeps a re-applied template from leaving a
            // handler on a discarded part.
            if (_textBox != null)
            {
                _textBox.LostFocus -= new RoutedEventHandler(this.TextBox_LostFocus);
            }

            _textBox = GetTemplateChild("PART_TextBox") as TextBox;

            if (_textBox != null)
            {
                _textBox.LostFocus += new RoutedEventHandler(this.TextBox_LostFocus);
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;

            if (tb != null)
            {
                // UpdateTarget re-reads the bound source, so displayed text that differs from the
                // source, such as a number that coercion changed, is replaced by the source's
                // current value.
                BindingExpression be = tb.GetBindingExpression(TextBox.TextProperty);
                if (be != null)
                {
                    be.UpdateTarget();
                }
            }
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new FrameworkElementAutomationPeer(this);
        }

        #endregion

        #region Private methods

        private void CheckUpDownStatus()
        {
            // Recomputed on every value change and on every MinValue or MaxValue change.
            IsIncreasable = Value < MaxValue;
            // Strict comparisons: at Value equal to MaxValue, IsIncreasable becomes false.
            IsDecreasable = Value > MinValue;
        }

        /// <summary>
        /// Coercion caps the result: Up at 9.5 with Increment 1 and MaxValue 10 yields 10.
        /// </summary>
        protected virtual void OnIncrease()
        {
            Value += Increment;
        }

        protected virtual void OnDecrease()
        {
            Value -= Increment;
        }

        #endregion
    }
}
