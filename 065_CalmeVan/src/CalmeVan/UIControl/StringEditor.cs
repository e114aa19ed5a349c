/*
 * A TextBox that edits a numeric Value inside a ValueEditor template and checks typed input before
 * it is stored. Typed text becomes a value only when editing ends, on Return or on focus loss. At
 * that point SetTextToValue parses the text, checks it against Minimum and Maximum and passes it
 * through the parent's AdjustValue, and ValueTextInputEvent is raised only if Value actually
 * changed. Arrow keys and the mouse wheel do not touch the text; they send ValueEditor commands to
 * the templated parent, which does the stepping. A right click sets a flag so the focus loss
 * caused by the context menu does not commit.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SelleVan.Common;

namespace CalmeVan.UIControl
{
    public class StringEditor : TextBox
    {
        public static readonly DependencyProperty IsEditingProperty
            = DependencyProperty.Register("IsEditing",
                typeof(bool),
                typeof(StringEditor),
                new UIPropertyMetadata(false));
        public static readonly DependencyProperty MinimumProperty
            = DependencyProperty.Register("Minimum",
                typeof(double),
                typeof(StringEditor),
                new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty MaximumProperty
            = DependencyProperty.Register("Maximum",
                typeof(double),
                typeof(StringEditor),
                new UIPropertyMetadata(100.0));
        /// <summary>
        /// Every set of Value passes through OnCoerceValue, so an out-of-range request leaves the
        /// stored value as it was rather than clamping it to a bound.
        /// </summary>
        public static readonly DependencyProperty ValueProperty
            = DependencyProperty.Register("Value",
                typeof(double),
                typeof(StringEditor),
                new UIPropertyMetadata(0.0, null, OnCoerceValue));
        /// <summary>
        /// Returns the adjusted value only when baseValue lies in [Minimum, Maximum] and the
        /// control sits in a ValueEditor template; otherwise it returns the current Value. With
        /// Minimum 0 and Maximum 100, a request of 150 keeps whatever was stored, say 42. Outside a
        /// ValueEditor template no new value is accepted at all.
        /// </summary>
        private static object OnCoerceValue(DependencyObject d, object baseValue)
        {
            var editor = (StringEditor)d;
            double value = (double)baseValue;

            if (value >= editor.Minimum
                && value <= editor.Maximum
                && (editor.TemplatedParent is ValueEditor))
            {
                return ((ValueEditor)editor.TemplatedParent).AdjustValue(value);
            }
            else
            {
                return editor.Value;
            }
        }
        public static readonly DependencyProperty SmallChangeProperty
            = DependencyProperty.Register("SmallChange",
                typeof(double),
                typeof(StringEditor),
                new UIPropertyMetadata(1.0));
        public static readonly DependencyProperty LargeChangeProperty
            = DependencyProperty.Register("LargeChange",
                typeof(double),
                typeof(StringEditor),
                new UIPropertyMetadata(5.0));
        public static readonly DependencyProperty PrecisionProperty
            = DependencyProperty.Register("Precision",
                typeof(uint),
                typeof(StringEditor),
                new UIPropertyMetadata((uint)0));

        /// <summary>
        /// Set by a right mouse button release and cleared by the next lost-focus handler, which
        /// then returns without committing the text, so opening the context menu does not end the
        /// edit.
        /// </summary>
        private bool contextMenuOpening;

        public StringEditor()
        {
            // Focuses and selects all text once loaded, so typing replaces the shown number at
            // once.
            this.Loaded += (a, b) => { Focus(); SelectAll(); };
        }

        #region Property

        public bool IsEditing
        {
            get { return (bool)GetValue(IsEditingProperty); }
            set { SetValue(IsEditingProperty, value); }
        }
        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }
        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            // Out-of-range assignments are dropped here without an exception, before coercion even
            // runs.
            set
            {
                if (value >= Minimum && value <= Maximum)
                {
                    SetValue(ValueProperty, value);
                }
            }
        }
        public double SmallChange
        {
            get { return (double)GetValue(SmallChangeProperty); }
            set { SetValue(SmallChangeProperty, value); }
        }
        public double LargeChange
        {
            get { return (double)GetValue(LargeChangeProperty); }
            set { SetValue(LargeChangeProperty, value); }
        }
        public uint Precision
        {
            get { return (uint)GetValue(PrecisionProperty); }
            set { SetValue(PrecisionProperty, value); }
        }

        #endregion

        #region Event handing

        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonUp(e);
            contextMenuOpening = true;
        }
        /// <summary>
        /// Commits the text when focus leaves. The old Value is kept, the text is applied, and the
        /// event is raised only if the number changed. IsEditing is then cleared, so a later focus
        /// loss does nothing.
        /// </summary>
        protected override void OnLostFocus(System.Windows.RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            if (contextMenuOpening)
            {
                contextMenuOpening = false;
                return;
            }

            if (IsEditing)
            {
                // 変更前の値を保存しておく
                double src = this.Value;

                // 値を設定する
                SetTextToValue(Text);

                // 変更されていれば、TextInputの発生を通知する
                if (src != Value)
                {
                    this.RaiseValueEditorTextInput();
                }

                IsEditing = false;
            }
        }
        /// <summary>
        /// Same commit sequence as OnLostFocus, for keyboard focus loss; once either handler has
        /// committed, IsEditing is false and the other one skips the commit.
        /// </summary>
        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            if (contextMenuOpening)
            {
                contextMenuOpening = false;
                return;
            }

            if (IsEditing)
            {
                // 変更前の値を保存しておく
                double src = this.Value;

                // 値を設定する
                SetTextToValue(Text);

                // 変更されていれば、TextInputの発生を通知する
                if (src != Value)
                {
                    this.RaiseValueEditorTextInput();
                }

                IsEditing = false;
            }
        }
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            if (TemplatedParent is ValueEditor)
            {
                // Delta is an int, so this is integer division: one standard notch of 120 gives 1,
                // 240 gives 2, and -120 gives -1.
                double dramt = e.Delta / 120;
                double damt = 0;
                // Only Shift pressed alone selects LargeChange; Shift together with Ctrl fails the
                // equality and uses SmallChange. With the defaults, one notch up with Shift from
                // 10 asks for 15.
                if (Keyboard.Modifiers == ModifierKeys.Shift)
                {
                    damt = dramt * LargeChange;
                }
                else
                {
                    damt = dramt * SmallChange;
                }
                Double val = (Double)Value + damt;
                // The new value goes to the parent as a ChangeValue command rather than into Value
                // directly, so the parent decides how to apply it.
                ValueEditorUtils.ExecuteCommand(ValueEditor.ChangeValue, TemplatedParent as IInputElement, val);
            }
        }
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (TemplatedParent is ValueEditor)
            {
                bool shift = false;
                if (Keyboard.Modifiers == ModifierKeys.Shift)
                {
                    shift = true;
                }
                IInputElement target = TemplatedParent as IInputElement;
                switch (e.Key)
                {
                    case Key.Up:
                        if (shift)
                        {
                            ValueEditorUtils.ExecuteCommand(ValueEditor.IncreaseLarge, target, null);
                        }
                        else
                        {
                            ValueEditorUtils.ExecuteCommand(ValueEditor.IncreaseSmall, target, null);
                        }
                        break;
                    case Key.Down:
                        if (shift)
                        {
                            ValueEditorUtils.ExecuteCommand(ValueEditor.DecreaseLarge, target, null);
                        }
                        else
                        {
                            ValueEditorUtils.ExecuteCommand(ValueEditor.DecreaseSmall, target, null);
                        }
                        break;
                    // Return commits the same way as focus loss and is marked handled so it goes
                    // no further.
                    case Key.Return:
                        // 変更前の値を保存しておく
                        double src = this.Value;

                        // 値を設定する
                        SetTextToValue(Text);

                        // 変更されていれば、TextInputの発生を通知する
                        if (src != Value)
                        {
                            this.RaiseValueEditorTextInput();
                        }

                        IsEditing = false;
                        e.Handled = true;
                        break;
                    // Escape leaves edit mode without applying the typed text, and the key is not
                    // marked handled.
                    case Key.Escape:
                        IsEditing = false;
                        break;
                    // Space is marked handled, so the text box never receives it.
                    case Key.Space:
                        e.Handled = true;
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion

        /// <summary>
        /// Applies str only if Double.TryParse accepts it, it lies in [Minimum, Maximum] and the
        /// control is in a ValueEditor template; empty or non-numeric text leaves Value unchanged.
        /// The adjusted result then passes through the Value setter's range check and through
        /// OnCoerceValue again.
        /// </summary>
        protected virtual void SetTextToValue(string str)
        {
            double targetValue = 0.0;

            // 値を設定する
            if (Double.TryParse(str, out targetValue) == true
                && targetValue >= Minimum
                && targetValue <= Maximum
                && (TemplatedParent is ValueEditor))
            {
                Value = ((ValueEditor)TemplatedParent).AdjustValue(targetValue);
            }
        }

        private void RaiseValueEditorTextInput()
        {
            // The routed event uses the parent ValueEditor as its source, so handlers see the
            // editor rather than this text box.
            if (ValueEditor.ValueTextInputEvent != null)
            {
                this.RaiseEvent(new RoutedEventArgs(
                    ValueEditor.ValueTextInputEvent,
                    (ValueEditor)TemplatedParent));
            }
        }
    }
}
