/*
 * A numeric spinner edited through a templated PART_TextBox. Value is coerced into
 * MinValue..MaxValue and, when ForceIncrementCheck is set, snapped to a multiple of Increment.
 * Every change refreshes IsIncreasable and IsDecreasable and, for explicit-update bindings, pushes
 * the number straight into the bound source object. Up and Down keys run class-wide commands that
 * add or subtract Increment. Typed text is committed on Return or focus loss: TryParseDuration
 * reads a plain whole number or a three-part colon form scaled by Framerate, and then the text box
 * is refreshed from its binding.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace SelleVan.Common
{
    [TemplatePart(Name = "PART_TextBox", Type = typeof(TextBox))]
    public class DurationEditor : Control
    {
        #region variable
        private TextBox _textBox = null;
        #endregion variable

        #region Constructor

        /// <summary>
        /// Registers the dependency properties, the Up/Down class commands and the default style
        /// key once for the type. MinValue and MaxValue both default to 0, so until MaxValue is
        /// raised every Value is coerced to 0.
        /// </summary>
        static DurationEditor()
        {
            ValueProperty = DependencyProperty.Register("Value", typeof(long), typeof(DurationEditor),
                new FrameworkPropertyMetadata((long)0, OnValueChanged, ValueCoerceCallback));

            MinValueProperty = DependencyProperty.Register("MinValue", typeof(long), typeof(DurationEditor),
                new UIPropertyMetadata((long)0, OnMinValueChanged));

            MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(long), typeof(DurationEditor),
                new UIPropertyMetadata((long)0, OnMaxValueChanged));

            IncrementProperty = DependencyProperty.Register("Increment", typeof(long), typeof(DurationEditor),
                new UIPropertyMetadata((long)1));

            IsIncreasableProperty = DependencyProperty.Register("IsIncreasable", typeof(bool), typeof(DurationEditor),
                new UIPropertyMetadata(true));

            IsDecreasableProperty = DependencyProperty.Register("IsDecreasable", typeof(bool), typeof(DurationEditor),
                new UIPropertyMetadata(true));

            ForceIncrementCheckProperty = DependencyProperty.Register("ForceIncrementCheck", typeof(bool), typeof(DurationEditor),
                new UIPropertyMetadata(false));

            FramerateProperty = DependencyProperty.Register("Framerate", typeof(double), typeof(DurationEditor),
                new UIPropertyMetadata(1.0));
            InitializeCommands();

            DefaultStyleKeyProperty.OverrideMetadata(typeof(DurationEditor),
                new FrameworkPropertyMetadata(typeof(DurationEditor)));
        }

        #endregion

        #region Public Methods And Properties

        public static readonly DependencyProperty ValueProperty;
        public long Value
        {
            get { return (long)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        /// <summary>
        /// Runs after coercion, so editor.Value here is already clamped and snapped.
        /// </summary>
        private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            DurationEditor editor = (DurationEditor)obj;

            editor.CheckUpDownStatus();

            

            // Update the value explicitly in the source
            try
            {
                BindingExpression expr = editor.GetBindingExpression(DurationEditor.ValueProperty);
                if (expr != null)
                {
                    if (expr.ParentBinding.Mode == BindingMode.TwoWay ||
                        expr.ParentBinding.Mode == BindingMode.OneWayToSource)
                    {
                        // With an Explicit trigger the source would stay stale until UpdateSource
                        // is called, so the value is written by reflection onto the DataItem
                        // property that the path names. Only a path naming one property of
                        // DataItem resolves; any other path yields no PropertyInfo and nothing is
                        // written.
                        if (expr.ParentBinding.UpdateSourceTrigger == UpdateSourceTrigger.Explicit)
                        {
                            object source = expr.DataItem;

                            if (source != null)
                            {
                                PropertyInfo info = source.GetType().GetProperty(expr.ParentBinding.Path.Path);
                                if (info != null)
                                {
                                    info.SetValue(source, editor.Value, null);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures here, such as a source property of a type that cannot take a long, are
                // logged, and Value is left as coerced.
                NVTrace.ExceptionOutput(ex);
            }
        }

        /// <summary>
        /// Runs on every Value assignment, before OnValueChanged.
        /// </summary>
        private static object ValueCoerceCallback(DependencyObject obj, object value)
        {
            long v = (long)value;
            long min = (long)obj.GetValue(MinValueProperty);
            long max = (long)obj.GetValue(MaxValueProperty);
            long result = v;

            if ((bool)obj.GetValue(ForceIncrementCheckProperty))
            {
                // Check force increment.

                long inc = (long)obj.GetValue(IncrementProperty);
                // Rounds to the nearest multiple of Increment, with halves going up. With
                // Increment 5, 13 has remainder 3 ≥ (5 + 1) / 2 = 3 and becomes 15, while 12 has
                // remainder 2 and becomes 10. Increment must not be 0 while the flag is set, since
                // % by zero throws.
                long remainder = result % inc;
                if (remainder != 0)
                {
                    result += (remainder >= (inc + 1) / 2 ? inc - remainder : -remainder);
                }
            }

            // Snapping happens before clamping, so a clamped result need not be a multiple. Max is
            // applied before min, so if MinValue exceeds MaxValue the result is MinValue.
            if (result > max)
                result = max;
            if (result < min)
                result = min;

            return result;
        }

        public static readonly DependencyProperty MinValueProperty;
        public long MinValue
        {
            get { return (long)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }
        /// <summary>
        /// Changing a bound does not rerun Value's coercion by itself, so the current value is
        /// clamped by hand here. The SetValue call then goes through coercion and OnValueChanged,
        /// which update the up/down flags again for the new value.
        /// </summary>
        private static void OnMinValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DurationEditor editor = (DurationEditor)sender;
            editor.CheckUpDownStatus();

            long val = (long)editor.GetValue(DurationEditor.ValueProperty);
            long min = (long)e.NewValue;
            long max = (long)editor.GetValue(DurationEditor.MaxValueProperty);
            long chkValue = editor.GetCheckedValue(val, min, max);

            if (chkValue != val)
            {
                editor.SetValue(DurationEditor.ValueProperty, chkValue);
            }
        }
        /// <summary>
        /// Uses the same order as the coercion: with min 10 and max 5, every value gives 10.
        /// </summary>
        private long GetCheckedValue(long value, long min, long max)
        {
            return Math.Max(min, Math.Min(value, max));
        }

        public static readonly DependencyProperty MaxValueProperty;
        public long MaxValue
        {
            get { return (long)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }
        private static void OnMaxValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DurationEditor editor = (DurationEditor)sender;
            editor.CheckUpDownStatus();

            long val = (long)editor.GetValue(DurationEditor.ValueProperty);
            long min = (long)editor.GetValue(DurationEditor.MinValueProperty);
            long max = (long)e.NewValue;
            long chkValue = editor.GetCheckedValue(val, min, max);

            if (chkValue != val)
            {
                editor.SetValue(DurationEditor.ValueProperty, chkValue);
            }
        }

        /// <summary>
        /// The step used by both commands and, with ForceIncrementCheck, the grid that values snap
        /// to.
        /// </summary>
        public static readonly DependencyProperty IncrementProperty;
        public long Increment
        {
            get { return (long)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        /// <summary>
        /// Set by CheckUpDownStatus for templates to bind to. The commands do not consult them;
        /// coercion alone keeps stepping inside the bounds.
        /// </summary>
        public static readonly DependencyProperty IsIncreasableProperty;
        public bool IsIncreasable
        {
            get { return (bool)GetValue(IsIncreasableProperty); }
            set { SetValue(IsIncreasableProperty, value); }
        }

        public static readonly DependencyProperty IsDecreasableProperty;
        public bool IsDecreasable
        {
            get { return (bool)GetValue(IsDecreasableProperty); }
            set { SetValue(IsDecreasableProperty, value); }
        }

        public static readonly DependencyProperty ForceIncrementCheckProperty;
        public bool ForceIncrementCheck
        {
            get { return (bool)GetValue(ForceIncrementCheckProperty); }
            set { SetValue(ForceIncrementCheckProperty, value); }
        }

        public static readonly DependencyProperty FramerateProperty;
        public double Framerate
        {
            get { return (double)GetValue(FramerateProperty); }
            set { SetValue(FramerateProperty, value); }
        }

        private static RoutedCommand _increaseCommand = null;
        public static RoutedCommand IncreaseCommand { get { return _increaseCommand; } }
        private static RoutedCommand _decreaseCommand = null;
        public static RoutedCommand DecreaseCommand { get { return _decreaseCommand; } }

        /// <summary>
        /// Class bindings make the Up and Down keys work on every instance without per-instance
        /// setup. The sender seen by the handlers is the editor that received the command.
        /// </summary>
        private static void InitializeCommands()
        {
            // IncreaseCommand
            _increaseCommand = new RoutedCommand("IncreaseCommand", typeof(DurationEditor));
            CommandManager.RegisterClassCommandBinding(
                typeof(DurationEditor),
                new CommandBinding(_increaseCommand, new ExecutedRoutedEventHandler(OnIncreaseCommand)));
            CommandManager.RegisterClassInputBinding(
                typeof(DurationEditor),
                new InputBinding(_increaseCommand, new KeyGesture(Key.Up)));

            // DecreaseCommand
            _decreaseCommand = new RoutedCommand("DecreaseCommand", typeof(DurationEditor));
            CommandManager.RegisterClassCommandBinding(
                typeof(DurationEditor),
                new CommandBinding(_decreaseCommand, new ExecutedRoutedEventHandler(OnDecreaseCommand)));
            CommandManager.RegisterClassInputBinding(
                typeof(DurationEditor),
                new InputBinding(_decreaseCommand, new KeyGesture(Key.Down)));
        }

        private static void OnIncreaseCommand(object sender, ExecutedRoutedEventArgs e)
        {
            DurationEditor editor = sender as DurationEditor;

            if (editor != null)
            {
                editor.OnIncrease();
            }
        }
        private static void OnDecreaseCommand(object sender, ExecutedRoutedEventArgs e)
        {
            DurationEditor editor = sender as DurationEditor;

            if (editor != null)
            {
                editor.OnDecrease();
            }
        }
        #endregion

        #region Override

        /// <summary>
        /// Only the first character of each input is checked: digits and ':' pass, and any text
        /// longer than 10 characters is rejected whole. Handled input is not passed to the base
        /// class.
        /// </summary>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            if (e.Text.Length > 0)
            {
                char input = e.Text[0];
                bool isValid = false;
                if ((input >= '0' && input <= '9') || input == ':')
                {
                    isValid = true;
                }

                if (!isValid)
                {
                    e.Handled = true;
                }
                if (e.Text.Length > 10)
                {
                    e.Handled = true;
                }

            }
            if (!e.Handled)
            {
                base.OnPreviewTextInput(e);
            }
        }

        /// <summary>
        /// Detaches from the previous template's text box before hooking the new one, so
        /// re-templating leaves no handlers on a discarded box and does not attach twice.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (_textBox != null)
            {
                _textBox.PreviewKeyDown -= new KeyEventHandler(_textBox_PreviewKeyDown);
                _textBox.LostFocus -= new RoutedEventHandler(TextBox_LostFocus);
                _textBox.LostKeyboardFocus -= new KeyboardFocusChangedEventHandler(TextBox_LostKeyboardFocus);
            }

            _textBox = this.GetTemplateChild("PART_TextBox") as TextBox;
            if (_textBox != null)
            {
                _textBox.PreviewKeyDown += new KeyEventHandler(_textBox_PreviewKeyDown);
                _textBox.LostFocus += new RoutedEventHandler(TextBox_LostFocus);
                _textBox.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(TextBox_LostKeyboardFocus);
            }
        }

        /// <summary>
        /// Return commits the typed text the same way a focus loss does.
        /// </summary>
        private void _textBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.TextBox_LostFocus(sender, e);
            }
        }

        private void TextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            this.TextBox_LostFocus(sender, e);
        }

        /// <summary>
        /// Unparsable text leaves Value unchanged. In both cases UpdateTarget rewrites the box from
        /// its binding, so it shows the current, possibly coerced, value instead of what was typed.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            if (textBox != null)
            {
                long value;

                if (TryParseDuration(textBox.Text, out value))
                {
                    this.Value = value;
                }

                // Update the binding to discard invalid values
                BindingExpressionBase expr = BindingOperations.GetBindingExpressionBase(textBox, TextBox.TextProperty);

                if (expr != null)
                {
                    expr.UpdateTarget();
                }
            }
        }

        /// <summary>
        /// value starts as the current Value; the plain-number parse at the end overwrites it.
        /// </summary>
        private bool TryParseDuration(string input, out long value)
        {
            value = this.Value;
            if (input.Contains(":"))
            {
                try
                {
                    string[] ss = input.Split(new char[] { ':' });
                    // Exactly three parts are required; any other count fails without trying the
                    // plain parse.
                    if (ss.Length != 3)
                    {
                        return false;
                    }

                    long h, m, s;
                    // If any part is not a number, control falls to the plain parse below, which
                    // fails on the ':'.
                    if (long.TryParse(ss[0], out h) && long.TryParse(ss[1], out m) && long.TryParse(ss[2], out s))
                    {
                        // The first two parts combine as first × 60 + second, scaled by Framerate,
                        // plus the third. With Framerate 25, "01:02:03" gives (1 × 60 + 2) × 25 +
                        // 3 = 1553.
                        double dbl = (h * 60 + m) * (double)this.Framerate + s;
                        long result = 0;
                        // The ceiling is split into ds whole Framerate units and df left over,
                        // both truncated. If they rebuild to more than dbl, the truncated dbl is
                        // used; otherwise the ceiling is used. With Framerate 25, 1553 splits into
                        // 62 and 3, rebuilds to exactly 1553, and 1553 is kept.
                        long roundedUp = (long)Math.Ceiling(dbl);
                        uint ds = (uint)(roundedUp / this.Framerate);
                        uint df = (uint)(roundedUp - ds * this.Framerate);
                        if ((ds * this.Framerate + df) > dbl)
                        {
                            result = (long)dbl;
                        }
                        else
                        {
                            result = roundedUp;
                        }
                        value = result;
                        return true;
                    }
                }
                catch
                {
                }
            }
            return long.TryParse(input, out value);
        }

        #endregion

        /// <summary>
        /// Compares the current value with the current bounds; it runs after every value, minimum
        /// or maximum change.
        /// </summary>
        private void CheckUpDownStatus()
        {
            this.IsIncreasable = this.Value < this.MaxValue;
            this.IsDecreasable = this.Value > this.MinValue;
        }

        /// <summary>
        /// The sum goes through coercion, so stepping past MaxValue or MinValue stops at the bound.
        /// </summary>
        protected virtual void OnIncrease()
        {
            this.Value += this.Increment;
        }
        protected virtual void OnDecrease()
        {
            this.Value -= this.Increment;
        }
    }
}
