/*
 * A text box that edits a numeric Value while hosted in a ValueEditor's template. When loaded it
 * takes focus and selects its text. While IsEditing is true, pressing Return or losing focus
 * parses Text and, if the number is accepted, passes it through the ValueEditor's AdjustValue; the
 * ValueEditor text-input event is raised only when Value actually changed. The arrow keys and the
 * mouse wheel never assign Value here; they execute ValueEditor commands on the templated parent.
 * Escape ends editing without reading the text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SelleVan.Common
{
    /// <summary>
    /// This class is used by ValueEditor for the in place text editor.
    /// </summary>
    public class StringEditor : TextBox
    {
        /// <summary>
        /// IsEditing is cleared here on commit and on Escape but never set here; a focus loss
        /// commits the text only while it is true.
        /// </summary>
        public static readonly DependencyProperty IsEditingProperty =
            DependencyProperty.Register("IsEditing", typeof(bool), typeof(StringEditor),
            new UIPropertyMetadata(false));
        public bool IsEditing
        {
            get { return (bool)GetValue(IsEditingProperty); }
            set { SetValue(IsEditingProperty, value); }
        }

        /// <summary>
        /// Minimum and Maximum (0 and 100 by default) are inclusive bounds, checked by the Value
        /// setter, by the coercion callback and by SetTextToValue.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(StringEditor),
            new UIPropertyMetadata(0.0));
        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(StringEditor),
            new UIPropertyMetadata(100.0));
        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(StringEditor),
            new UIPropertyMetadata(0.0, null, OnCoerceValue));
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set
            {
                // Out-of-range assignments are dropped silently before coercion runs: with the
                // default bounds, Value = 150 leaves Value unchanged, while 0 and 100 are
                // accepted.
                if (value >= Minimum && value <= Maximum)
                    SetValue(ValueProperty, value);
            }
        }

        /// <summary>
        /// Ensure we can apply the attached ValueEditors constraints to this value.
        /// </summary>
        private static object OnCoerceValue(DependencyObject d, object baseValue)
        {
            StringEditor txtBox = (StringEditor)d;
            double val = (double)baseValue;

            // An in-range value is replaced by whatever AdjustValue on the ValueEditor returns, so
            // the stored number can differ from the one assigned.
            if (val >= txtBox.Minimum && val <= txtBox.Maximum && txtBox.TemplatedParent is ValueEditor)
                return ((ValueEditor)txtBox.TemplatedParent).AdjustValue(val);

            // Returning the current Value keeps the old number, so outside a ValueEditor template
            // no new value is ever accepted.
            return txtBox.Value;
        }

        /// <summary>
        /// SmallChange and LargeChange are the steps the mouse wheel multiplies by its notch count;
        /// LargeChange is used when Shift is the only modifier held.
        /// </summary>
        public static readonly DependencyProperty SmallChangeProperty =
            DependencyProperty.Register("SmallChange", typeof(double), typeof(StringEditor),
            new UIPropertyMetadata(1.0));
        public double SmallChange
        {
            get { return (double)GetValue(SmallChangeProperty); }
            set { SetValue(SmallChangeProperty, value); }
        }

        public static readonly DependencyProperty LargeChangeProperty =
            DependencyProperty.Register("LargeChange", typeof(double), typeof(StringEditor),
            new UIPropertyMetadata(5.0));
        public double LargeChange
        {
            get { return (double)GetValue(LargeChangeProperty); }
            set { SetValue(LargeChangeProperty, value); }
        }

        public static readonly DependencyProperty PrecisionProperty =
            DependencyProperty.Register("Precision", typeof(uint), typeof(StringEditor),
            new UIPropertyMetadata((uint)0));
        public uint Precision
        {
            get { return (uint)GetValue(PrecisionProperty); }
            set { SetValue(PrecisionProperty, value); }
        }

        /// <summary>
        /// Set by a right-button release and cleared by the next focus-loss handler that runs, so
        /// the focus change caused by opening the context menu neither commits nor ends the edit.
        /// Both handlers check it, so only the first to run skips its work; the other proceeds as
        /// usual.
        /// </summary>
        private bool contextMenuOpening = false;

        public StringEditor()
        {
            // Focusing and selecting all text on load lets the user type over the old number
            // straight away.
            Loaded += new RoutedEventHandler((o, e) =>
                {
                    this.Focus();
                    this.SelectAll();
                });
        }

        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonUp(e);
            contextMenuOpening = true;
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
        
            if (contextMenuOpening)
            {
                // Context menu opening (by right click) shouldn't lose the focus.
                contextMenuOpening = false;
                return;
            }
            if (IsEditing)
            {
                // Value is compared before and after parsing so that the event fires only on a
                // real change; text that is unparsable or out of range leaves Value as it was and
                // raises nothing.
                double oldValue = Value;
                SetTextToValue(Text);
                if (oldValue != Value)
                {
                    // Text has changed raise event
                    RaiseValueEditorTextInput();
                }

                IsEditing = false;
            }
            
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);

            if (contextMenuOpening)
            {
                // Context menu opening (by right click) shouldn't lose the focus.
                contextMenuOpening = false;
                return;
            }
            if (IsEditing)
            {
                // Same commit sequence as OnLostFocus; whichever of the two handlers runs second
                // finds IsEditing already false and does nothing.
                double oldValue = Value;
                SetTextToValue(Text);
                if (oldValue != Value)
                {
                    // Text has changed raise event
                    RaiseValueEditorTextInput();
                }
                IsEditing = false;
            }
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            if (TemplatedParent is ValueEditor)
            {
                // Delta and 120 are both integers, so the division truncates: a delta of 240 gives
                // 2 steps, while 60 gives 0 and changes nothing. With Value 10 and Delta 120, the
                // command receives 11, or 15 with Shift held and LargeChange 5.
                double change = e.Delta / 120;
                double newVal = 0;
                if (Keyboard.Modifiers == ModifierKeys.Shift)
                    newVal = (change * LargeChange);
                else
                    newVal = (change * SmallChange);

                // The new number goes to the templated parent as the ChangeValue command parameter
                // instead of being assigned to Value here.
                ValueEditorUtils.ExecuteCommand(ValueEditor.ChangeValue, (IInputElement)TemplatedParent, Value + newVal);
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (TemplatedParent is ValueEditor)
            {
                bool cntrl = false;
                // Despite its name, this flag is set when Shift alone is held, and it selects the
                // large-step commands.
                if (Keyboard.Modifiers == ModifierKeys.Shift)
                    cntrl = true;

                IInputElement element = TemplatedParent as IInputElement;

                switch (e.Key)
                {
                    case Key.Up:
                        if (cntrl)
                            ValueEditorUtils.ExecuteCommand(ValueEditor.IncreaseLarge, element, null);
                        else
                            ValueEditorUtils.ExecuteCommand(ValueEditor.IncreaseSmall, element, null);
                        break;
                    case Key.Down:
                        if (cntrl)
                            ValueEditorUtils.ExecuteCommand(ValueEditor.DecreaseLarge, element, null);
                        else
                            ValueEditorUtils.ExecuteCommand(ValueEditor.DecreaseSmall, element, null);
                        break;
                    // Return commits the typed text in the same way a focus loss does.
                    case Key.Return:

                        double oldValue = Value;
                        SetTextToValue(Text);
                        if (oldValue != Value)
                        {
                            // Text has changed raise event
                            RaiseValueEditorTextInput();
                        }
                        IsEditing = false;
                        break;
                    // Escape ends editing without parsing Text, so Value keeps its last committed
                    // number.
                    case Key.Escape:
                        IsEditing = false;
                        break;
                    case Key.Space:
                        e.Handled = true;//ignore, as else the item expands in a Tree
                        break;
                }
            }
        }

        /// <summary>
        /// Double.TryParse here uses the current culture. The text is applied only if it parses,
        /// lies within Minimum and Maximum, and the templated parent is a ValueEditor; it then
        /// passes through AdjustValue before being assigned. Derived editors can override this to
        /// parse differently.
        /// </summary>
        protected virtual void SetTextToValue(string str)
        {
            double val = 0.0;
            if (Double.TryParse(str, out val) && val >= Minimum && val <= Maximum && TemplatedParent is ValueEditor)
                Value = ((ValueEditor)TemplatedParent).AdjustValue(val);
        }

        private void RaiseValueEditorTextInput()
        {
            // Raise event only if someone have added a handler.
            if (ValueEditor.ValueTextInputEvent != null)
            {
                // The event is raised on this text box, with the ValueEditor passed as its source.
                RaiseEvent(new RoutedEventArgs(ValueEditor.ValueTextInputEvent, (ValueEditor)TemplatedParent));
            }
        }
    }
}
