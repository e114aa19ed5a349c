/*
 * A WPF control that shows text in a TextBlock template part and swaps it for an edit control, a
 * TextBox or a ToggleButton, while IsEditing is true. OnApplyTemplate looks up both parts, Loaded
 * wires the mouse, key, paste and text handlers to them, and Unloaded removes the same set, so
 * nothing is interactive unless both parts were found. Editing starts on a double click, a single
 * click (optionally delayed by a DispatcherTimer so that a following double click cancels it), a
 * mouse up without movement, or Return; OnEditingChanged then swaps visibility and
 * SetInputTextboxFocus focuses the editor after a short background wait. In the integer and 0–10
 * float modes input is filtered three times (typed text, pasted text, and the resulting text), and
 * on commit Text is copied to BindingToSourceText only if it passes the same checks, while editing
 * is ended either way.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Library;
using Ellemex.Library.Helper;

namespace Elnolin.Sdk.Controls
{
    /// <summary>
    /// A text block that can be switched into an edit mode which shows a textbox or some other edit control.
    /// </summary>
    [TemplatePart(Name = "PART_Display", Type = typeof(TextBlock))]
    [TemplatePart(Name = "PART_Edit", Type = typeof(Control))]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "dispose it on Unload")]
    public class EditableTextBlock : EditableTextBlockBase, INotifyPropertyChanged
    {
        // parts of the control
        private TextBlock displayPart;
        /// <summary>
        /// Found as a plain Control; only a TextBox or a ToggleButton gets the extra handlers that
        /// make committing and text filtering work.
        /// </summary>
        private Control editPart;

        /// <summary>
        /// Set by a left or right mouse down on the toggle edit part and cleared by Checked, so an
        /// Unchecked caused by clicking the toggle itself does not commit and close the editor.
        /// </summary>
        private bool isClosedByButton;
        /// <summary>
        /// Cleared on mouse down when StartEditingOnMouseUp is set and set by any MouseMove over
        /// the display part, so a press followed by a drag never opens the editor on release.
        /// </summary>
        private bool isMoved;

        // timer used for delayed input editing
        private DispatcherTimer delayTimer;
        /// <summary>
        /// Set by a double click or a drop target change; it stops a pending delayed edit from
        /// starting and makes StartEdit skip restarting the timer, and the timer tick clears it
        /// again.
        /// </summary>
        private bool isSlowDoubleClickCanceled;

        #region Dependency properties

        /// <summary>
        /// Gets or sets the maximum input length.
        /// </summary>
        public Int32 MaximumLength
        {
            get { return (Int32)GetValue(MaximumLengthProperty); }
            set { SetValue(MaximumLengthProperty, value); }
        }

        /// <summary>
        /// Defaults to Int32.MaxValue, so the length trimming in editTextBox_TextChanged never
        /// applies unless a limit is set.
        /// </summary>
        private static readonly DependencyProperty MaximumLengthProperty =
            DependencyProperty.Register("MaximumLength", typeof(Int32), typeof(EditableTextBlock),
            new UIPropertyMetadata(Int32.MaxValue));

        /// <summary>
        /// Gets or sets a value if invalid file name characters are allowed in the input.
        /// </summary>
        public bool AllowInvalidFileNameChars
        {
            get { return (bool)GetValue(AllowInvalidFileNameCharsProperty); }
            set { SetValue(AllowInvalidFileNameCharsProperty, value); }
        }

        /// <summary>
        /// Has no explicit default, so it is false and characters from Path.GetInvalidFileNameChars
        /// are removed from typed or pasted text unless this is turned on.
        /// </summary>
        private static readonly DependencyProperty AllowInvalidFileNameCharsProperty =
            DependencyProperty.Register("AllowInvalidFileNameChars", typeof(bool), typeof(EditableTextBlock));

        /// <summary>
        /// Gets or sets a value if the text will become editable on any click on the display part.
        /// </summary>
        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        /// <summary>
        /// Defaults to true; when false, clicks on the display part no longer start editing, but
        /// Return on the display part and double click editing still do.
        /// </summary>
        private static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.Register("IsEditable", typeof(bool), typeof(EditableTextBlock),
            new UIPropertyMetadata(true));

        /// <summary>
        /// Gets or sets a value if only numbers are allowed in the input
        /// </summary>
        public bool AllowsOnlyNumbers
        {
            get { return (bool)GetValue(AllowsOnlyNumbersProperty); }
            set { SetValue(AllowsOnlyNumbersProperty, value); }
        }

        private static readonly DependencyProperty AllowsOnlyNumbersProperty =
            DependencyProperty.Register("AllowsOnlyNumbers", typeof(bool), typeof(EditableTextBlock),
            new UIPropertyMetadata(false));

        /// <summary>
        /// Gets or sets a value if only float numbers are allowed in the input
        /// </summary>
        public bool AllowsOnlyFloat
        {
            get { return (bool)GetValue(AllowsOnlyFloatProperty); }
            set { SetValue(AllowsOnlyFloatProperty, value); }
        }

        private static readonly DependencyProperty AllowsOnlyFloatProperty =
            DependencyProperty.Register("AllowsOnlyFloat", typeof(bool), typeof(EditableTextBlock),
            new UIPropertyMetadata(false));

        /// <summary>
        /// Gets or sets the fallback text that will be dispalyed if no default text is set.
        /// </summary>
        public string FallbackText
        {
            get { return (string)GetValue(FallbackTextProperty); }
            set { SetValue(FallbackTextProperty, value); }
        }

        private static readonly DependencyProperty FallbackTextProperty =
            DependencyProperty.Register("FallbackText", typeof(string), typeof(EditableTextBlock));

        /// <summary>
        /// Gets or sets the delay time after the first mouse down in milliseconds.
        /// </summary>
        public Int32 DelayMilliseconds
        {
            get { return (Int32)GetValue(DelayMillisecondsProperty); }
            set { SetValue(DelayMillisecondsProperty, value); }
        }

        /// <summary>
        /// Read only in self_Loaded; with the default of 0 no timer is created and a single click
        /// starts editing at once.
        /// </summary>
        private static readonly DependencyProperty DelayMillisecondsProperty =
            DependencyProperty.Register("DelayMilliseconds", typeof(Int32), typeof(EditableTextBlock));

        /// <summary>
        /// Gets or sets a value if editing starts on mouse up (Requires IsEditable).
        /// </summary>
        public bool StartEditingOnMouseUp
        {
            get { return (bool)GetValue(StartEditingOnMouseUpProperty); }
            set { SetValue(StartEditingOnMouseUpProperty, value); }
        }

        /// <summary>
        /// When set, mouse down leaves the event unhandled and only the matching mouse up, without
        /// movement in between, starts editing.
        /// </summary>
        private static readonly DependencyProperty StartEditingOnMouseUpProperty =
            DependencyProperty.Register("StartEditingOnMouseUp", typeof(bool), typeof(EditableTextBlock),
            new UIPropertyMetadata(false));

        /// <summary>
        /// Gets or sets a value if the return and tab keys are left to the edit textbox
        /// instead of finishing the editing.
        /// </summary>
        public bool AcceptsReturn
        {
            get { return (bool)GetValue(AcceptsReturnProperty); }
            set { SetValue(AcceptsReturnProperty, value); }
        }

        /// <summary>
        /// Applies to the edit TextBox only: Return and Tab are then passed through, while Escape
        /// still cancels editing.
        /// </summary>
        private static readonly DependencyProperty AcceptsReturnProperty =
            DependencyProperty.Register("AcceptsReturn", typeof(bool), typeof(EditableTextBlock),
            new UIPropertyMetadata(false));

        #endregion


        /// <summary>
        /// Raised only for DisplayText, which has no dependency property of its own.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets the display text.
        /// </summary>
        public string DisplayText
        {
            get
            {
                // Null or empty DefaultText falls back, e.g. DefaultText "" with FallbackText
                // "Untitled" yields "Untitled"; a DefaultText of "A" wins over any fallback.
                return String.IsNullOrEmpty(DefaultText) ? FallbackText : DefaultText;
            }
        }



        static EditableTextBlock()
        {
            // Points the control at its default style, whose template must provide PART_Display
            // and PART_Edit.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EditableTextBlock),
                new FrameworkPropertyMetadata(typeof(EditableTextBlock)));
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public EditableTextBlock()
        {
            // Handlers are attached on load rather than here because the parts only exist after
            // the template has been applied.
            Loaded += self_Loaded;
            Unloaded += self_Unloaded;
        }

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            // If either part is missing or of the wrong type, no handlers and no timer are set up
            // and the control stays display-only.
            if (displayPart != null && editPart != null)
            {
                // set event handlers
                MouseDoubleClick += self_MouseDoubleClick;
                displayPart.MouseLeftButtonDown += displayPart_MouseLeftButtonDown;
                displayPart.MouseLeftButtonUp += displayPart_MouseLeftButtonUp;
                displayPart.MouseMove += displayPart_MouseMove;

                displayPart.KeyDown += displayPart_KeyDown;
                // Subscribed here and unsubscribed in self_Unloaded so each load and unload pair
                // stays balanced.
                DragDropHelper.DropTargetChanged += DragDropHelper_DropTargetChanged;

                editPart.PreviewMouseDoubleClick += editPart_PreviewMouseDoubleClick;
                editPart.PreviewTextInput += editTextBox_PreviewTextInput;
                // The pasting handler is attached whatever the edit part's type, so non-string
                // clipboard data is refused for any editor.
                DataObject.AddPastingHandler(editPart, TextBox_Pasting);

                // if the edit part is a textbox we can use the PreviewKeyDown and TextChanged events
                TextBox editTextBox = editPart as TextBox;
                if (editTextBox != null)
                {
                    editTextBox.PreviewKeyDown += editTextBox_PreviewKeyDown;
                    editTextBox.TextChanged += editTextBox_TextChanged;
                }
                else
                {
                    ToggleButton toggleButton = editPart as ToggleButton;
                    if (toggleButton != null)
                    {
                        toggleButton.PreviewMouseLeftButtonDown += editToggleButton_PreviewMouseLeftButtonDown;
                        toggleButton.PreviewMouseRightButtonDown += editToggleButton_PreviewMouseRightButtonDown;
                        toggleButton.Checked += editToggleButton_Checked;
                        toggleButton.Unchecked += editToggleButton_Unchecked;
                    }
                }

                // create the timer
                if (DelayMilliseconds > 0)
                {
                    // The interval is taken from DelayMilliseconds once per load; later changes to
                    // the property take effect only after the next load.
                    delayTimer = new DispatcherTimer();
                    delayTimer.Interval = TimeSpan.FromMilliseconds(DelayMilliseconds);
                    delayTimer.Tick += delayTimer_Tick;
                }

                // IsEditing may already be true before the parts were present, when
                // OnEditingChanged had nothing to swap, so edit mode is applied here.
                if (IsEditing)
                {
                    SetInputTextboxFocus();

                    editPart.Visibility = Visibility.Visible;
                    displayPart.Visibility = Visibility.Hidden;
                }
            }
        }

        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
            if (displayPart != null && editPart != null)
            {
                // remove event handlers
                MouseDoubleClick -= self_MouseDoubleClick;
                displayPart.MouseLeftButtonDown -= displayPart_MouseLeftButtonDown;
                displayPart.MouseLeftButtonUp -= displayPart_MouseLeftButtonUp;
                displayPart.MouseMove -= displayPart_MouseMove;

                displayPart.KeyDown -= displayPart_KeyDown;
                DragDropHelper.DropTargetChanged -= DragDropHelper_DropTargetChanged;

                editPart.PreviewMouseDoubleClick -= editPart_PreviewMouseDoubleClick;
                editPart.PreviewTextInput -= editTextBox_PreviewTextInput;
                DataObject.RemovePastingHandler(editPart, TextBox_Pasting);

                // if the edit part is a textbox we can use the PreviewKeyDown and TextChanged events
                TextBox editTextBox = editPart as TextBox;
                if (editTextBox != null)
                {
                    editTextBox.PreviewKeyDown -= editTextBox_PreviewKeyDown;
                    editTextBox.TextChanged -= editTextBox_TextChanged;
                }
                else
                {
                    ToggleButton toggleButton = editPart as ToggleButton;
                    if (toggleButton != null)
                    {
                        toggleButton.PreviewMouseLeftButtonDown -= editToggleButton_PreviewMouseLeftButtonDown;
                        toggleButton.PreviewMouseRightButtonDown -= editToggleButton_PreviewMouseRightButtonDown;
                        toggleButton.Checked -= editToggleButton_Checked;
                        toggleButton.Unchecked -= editToggleButton_Unchecked;
                    }
                }
            }
        }

        private void delayTimer_Tick(object sender, EventArgs e)
        {
            // The timer is used one-shot: it is stopped first, then editing starts only if still
            // editable and no double click or drop arrived during the delay, e.g. with 500 ms a
            // double click at 200 ms sets the flag and the tick at 500 ms does nothing.
            delayTimer.Stop();
            if (IsEditable && !isSlowDoubleClickCanceled) IsEditing = true;
            isSlowDoubleClickCanceled = false;
        }

        private void self_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Set even when double click editing is off, so a double click always cancels a
            // pending delayed single-click edit.
            isSlowDoubleClickCanceled = true;
            if (IsDoubleClickEditing)
            {
                IsEditing = true;
                e.Handled = true;
            }
        }

        private void displayPart_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The single-click path is used only when editing is not bound to double clicks.
            if (!IsDoubleClickEditing && IsEditable)
            {
                isSlowDoubleClickCanceled = false;

                // Mouse down only arms the movement check here and stays unhandled, so the display
                // part can still start a drag.
                if (StartEditingOnMouseUp)
                {
                    isMoved = false;
                    return;
                }
                else
                {
                    // Handled so the click does not travel further once editing is scheduled.
                    e.Handled = true;
                    StartEdit();
                }
            }
        }

        private void displayPart_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Mirrors the mouse down conditions and additionally requires that the mouse did not
            // move since the press.
            if (!IsDoubleClickEditing && IsEditable && StartEditingOnMouseUp && !isMoved)
            {
                e.Handled = true;
                StartEdit();
            }
        }

        private void displayPart_MouseMove(object sender, MouseEventArgs e)
        {
            isMoved = true;
        }

        private void displayPart_KeyDown(object sender, KeyEventArgs e)
        {
            // Return on the display part enters editing directly, without the IsEditable check or
            // the delay timer.
            if (e.Key == Key.Return)
            {
                IsEditing = true;
                e.Handled = true;
            }
        }

        private void DragDropHelper_DropTargetChanged(object sender, DropTargetEventArgs e)
        {
            // A drag moving over targets during the delay must not end with the editor opening, so
            // any pending delayed edit is cancelled.
            isSlowDoubleClickCanceled = true;
        }

        private void editPart_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void editTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Return and Tab both commit the edit unless AcceptsReturn hands them to the TextBox.
            if (e.Key == Key.Return || e.Key == Key.Tab)
            {
                if (AcceptsReturn)
                {
                    return;
                }

                bool accept = true;

                try
                {
                    // In integer mode the whole text must parse as Int32, e.g. "12a" is rejected;
                    // editing still ends and the source keeps its old value.
                    if (AllowsOnlyNumbers && Text != null)
                    {
                        Int32 value;
                        if (!Int32.TryParse(Text, out value))
                        {
                            accept = false;
                        }
                    }
                    else if (AllowsOnlyFloat && Text != null)
                    {
                        // Trailing dots are removed and written back to Text first, so "5."
                        // commits as "5"; the value must then parse with the current culture and
                        // lie between 0 and 10 inclusive.
                        Text = Text.TrimEnd('.');
                        float value;
                        if (!(float.TryParse(Text, out value)))
                        {
                            accept = false;
                        }
                        if (value > 10 || value < 0)
                        {
                            accept = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                    accept = false;
                }

                if (accept)
                {
                    BindingToSourceText = Text;
                }
                // Editing ends whether or not the text was accepted; rejected text is simply not
                // copied to the source.
                IsEditing = false;

                // focus the window to make the lost focus event work
                Window window = Window.GetWindow(this);
                if (window != null) window.Focus();

                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                // Escape ends editing without copying Text to the source.
                IsEditing = false;
                e.Handled = true;
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void editTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // Each typed chunk is checked alone, so digits pass while "-" or "+" is blocked
                // even though a full number could contain them.
                if (AllowsOnlyNumbers)
                {
                    Int32 value;
                    if (!Int32.TryParse(e.Text, out value))
                    {
                        e.Handled = true;
                    }
                }
                else if (AllowsOnlyFloat)
                {
                    // The direct cast throws when the edit part is not a TextBox; the catch below
                    // then blocks the input.
                    var txtBox = (TextBox)sender;
                    if (txtBox != null)
                    {
                        // merge actual input with full text
                        string adend = string.Empty;
                        // Builds the text as it would look after the input replaces the selection,
                        // e.g. "4.2" with the caret at the end plus "5" gives "4.25", which fails
                        // the length limit, while "1" plus "0" gives "10" and passes.
                        if (txtBox.SelectionStart + txtBox.SelectionLength < txtBox.Text.Length)
                        {
                            adend = txtBox.Text.Substring(txtBox.SelectionStart + txtBox.SelectionLength, txtBox.Text.Length - txtBox.SelectionStart - txtBox.SelectionLength);
                        }
                        string val = txtBox.Text.Substring(0, txtBox.SelectionStart) + e.Text + adend;
                        float value;
                        if (!float.TryParse(val, out value))
                        {
                            e.Handled = true;
                            return;
                        }
                        // only values from 0 to 10
                        if (value > 10 || value < 0 || val.Length > 3)
                        {
                            e.Handled = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                e.Handled = true;
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void TextBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Only string data can be pasted; anything else cancels the paste command.
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                string clipboard = (string)e.DataObject.GetData(typeof(string));
                try
                {
                    if (AllowsOnlyNumbers)
                    {
                        // for only numbers we expect a formattable string without other characters
                        Convert.ToInt32(clipboard, CultureInfo.CurrentCulture);
                    }
                    else if (AllowsOnlyFloat)
                    {
                        // A pasted float must parse, lie between 0 and 10 and be at most three
                        // characters long, the same limits as typed input.
                        float value = Convert.ToSingle(clipboard, CultureInfo.CurrentCulture);
                        if (value > 10 || value < 0 || clipboard.Length > 3)
                        {
                            e.Handled = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                    // not a formattable string so disallow pasting
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void editTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Runs after the text has changed and undoes the offending part; assigning Text raises
            // this event again, so each correction is itself rechecked.
            TextBox textBox = sender as TextBox;
            var changes = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(changes, 0);
            // Only the first change record's offset and added length are used for the corrections
            // below.
            int offset = changes[0].Offset;

            if (changes[0].AddedLength > 0)
            {
                // The whole text is scanned but only the first change's added characters are
                // removed, e.g. pasting "x:y" at offset 2 into "ab" gives "abx:y" and removing 3
                // characters at 2 restores "ab".
                if ((!AllowInvalidFileNameChars) && Path.GetInvalidFileNameChars().Any(item => textBox.Text.Contains(item)))
                {
                    // invalid file name character
                    textBox.Text = textBox.Text.Remove(offset, changes[0].AddedLength);
                    textBox.Select(offset, 0);
                }
                else
                {
                    if (textBox.Text.Length > MaximumLength)
                    {
                        // replace characters that was one too many - to keep the last pressed character in case you want to replace a single character
                        offset = offset + changes[0].AddedLength + MaximumLength - textBox.Text.Length;
                        textBox.Text = textBox.Text.Remove(offset, textBox.Text.Length - MaximumLength);
                        textBox.Select(offset, 0);
                    }
                }
            }

            try
            {
                // validate numbers
                if (AllowsOnlyNumbers)
                {
                    Int32 value;
                    // The removal length is the number of change records rather than characters,
                    // e.g. "12" plus a typed "a" gives "12a" at offset 2 and one character is
                    // removed; emptying the box makes Remove throw, and the catch leaves the empty
                    // text as it is.
                    if (!Int32.TryParse(textBox.Text, out value))
                    {
                        // remove invalid text
                        textBox.Text = textBox.Text.Remove(offset, e.Changes.Count);
                        textBox.Select(offset, 0);
                    }
                }
                else if (AllowsOnlyFloat)
                {
                    // remove invalid text
                    float value;
                    if (!(float.TryParse(textBox.Text, out value)))
                    {
                        // The bounds checks skip the removal when the offset or count falls
                        // outside the current text, such as after deleting the last character.
                        if (offset < textBox.Text.Count() && offset >= 0 && e.Changes.Count <= textBox.Text.Count())
                        {
                            textBox.Text = textBox.Text.Remove(offset, e.Changes.Count);
                            textBox.Select(offset, 0);
                        }
                    }
                    // only values from 0 to 10
                    else
                    {
                        // remove over flow
                        if (value > 10 || value < 0)
                        {
                            // A parsable value outside 0 to 10, e.g. "1" becoming "15", loses the
                            // character at the change offset and reverts to "1".
                            if (offset < textBox.Text.Count() && offset >= 0 && e.Changes.Count <= textBox.Text.Count())
                            {
                                textBox.Text = textBox.Text.Remove(offset, e.Changes.Count);
                                textBox.Select(offset, 0);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the checks above is logged and the same guarded removal is tried
                // once more.
                MHStackTrace.Instance.Trace(ex);
                if (offset < textBox.Text.Count() && offset >= 0 && e.Changes.Count <= textBox.Text.Count())
                {
                    textBox.Text = textBox.Text.Remove(offset, e.Changes.Count);
                    textBox.Select(offset, 0);
                }
            }
        }

        /// <summary>
        /// Any press on the toggle itself counts as closing by button, so its Unchecked does not
        /// commit.
        /// </summary>
        private void editToggleButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // the toggle button is closed by clicking on it
            isClosedByButton = true;
        }

        private void editToggleButton_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // the toggle button is closed by clicking on it
            isClosedByButton = true;
        }

        private void editToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            isClosedByButton = false;
        }

        private void editToggleButton_Unchecked(object sender, RoutedEventArgs e)
        {
            // An Unchecked from elsewhere copies Text straight to the source without the numeric
            // checks and ends editing; one from clicking the button only clears the flag.
            if (!isClosedByButton)
            {
                BindingToSourceText = Text;
                IsEditing = false;
            }
            else isClosedByButton = false;
        }

        /// <summary>
        /// Is called after the framework has applied a new template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A missing part or one of the wrong type yields null, and self_Loaded then leaves the
            // control without interaction.
            displayPart = Template.FindName("PART_Display", this) as TextBlock;
            editPart = Template.FindName("PART_Edit", this) as Control;
        }

        /// <summary>
        /// Called when some property has changed.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // DisplayText is computed from these two properties, so a change to either must be
            // announced for bindings to it to refresh.
            if (e.Property == DefaultTextProperty || e.Property == FallbackTextProperty)
            {
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("DisplayText"));
            }
        }

        /// <summary>
        /// Called when the IsEditing property has changed.
        /// </summary>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        protected override void OnEditingChanged(bool oldValue, bool newValue)
        {
            // Without parts the flag changes with no visual effect; self_Loaded applies edit mode
            // later if it is still set.
            if (displayPart != null && editPart != null)
            {
                if (newValue)
                {
                    // switch to edit mode
                    SetInputTextboxFocus();

                    editPart.Visibility = Visibility.Visible;
                    // Hidden keeps the display part's layout space while editing, and Collapsed
                    // removes the edit part from layout otherwise.
                    displayPart.Visibility = Visibility.Hidden;
                }
                else
                {
                    editPart.Visibility = Visibility.Collapsed;
                    displayPart.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Is called whenever the edit part lost focus or a click outside of the control area happened to close the control and accept the inpur text.
        /// </summary>
        /// <param name="e">The event arguments. Null if lost focus was called.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override void AcceptInputText(MouseButtonEventArgs e)
        {
            // Nothing happens when not editing or without an edit part.
            if (!IsEditing || editPart == null) return;

            // A click inside the edit part itself does not commit.
            if (IsMouseOverElement(e, editPart)) return;

            ToggleButton toggle = editPart as ToggleButton;
            // While the toggle is still checked the commit is left to editToggleButton_Unchecked.
            if (toggle != null && toggle.IsChecked == true)
            {
                // handled in editToggleButton_Unchecked
                return;
            }

            bool accept = true;
            try
            {
                if (AllowsOnlyNumbers && Text != null)
                {
                    Int32 value;
                    if (!Int32.TryParse(Text, out value))
                    {
                        accept = false;
                    }
                }
                else if (AllowsOnlyFloat && Text != null)
                {
                    // Same checks as for Return and Tab: trailing dots trimmed, Int32 or
                    // current-culture float parse, and a 0 to 10 range for floats.
                    Text = Text.TrimEnd('.');
                    float value;
                    if (!(float.TryParse(Text, out value)))
                    {
                        accept = false;
                    }
                    if (value > 10 || value < 0)
                    {
                        accept = false;
                    }
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                accept = false;
            }

            if (accept)
            {
                BindingToSourceText = Text;
            }
            // Editing ends even when the text was rejected, so the source keeps its previous
            // value.
            IsEditing = false;
        }

        /// <summary>
        /// Does the delayed editing on one click if delays are allowed.
        /// </summary>
        private void StartEdit()
        {
            // With a timer each click restarts it, so the delay counts from the latest click; the
            // mouse down path clears the cancel flag just before calling this.
            if (delayTimer != null)
            {
                if (!isSlowDoubleClickCanceled)
                {
                    delayTimer.Stop();
                    delayTimer.Start();
                }
            }
            else
            {
                // Without a delay the click starts editing immediately.
                IsEditing = true;
            }
        }

        /// <summary>
        /// Sets the focus to the input textbox and selects all content if it is a textbox.
        /// </summary>
        private void SetInputTextboxFocus()
        {
            // Waits 100 ms on a pool thread and then returns to the dispatcher, since focus only
            // succeeds once the edit part is visible; a failed Focus retries through a new call
            // with another wait.
            SimpleTaskThreadPool.QueueUserWorkItem(() =>
            {
                // Wait a little to let the textbox become visible
                System.Threading.Thread.Sleep(100);

                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Editing may have ended during the wait, which also stops the retries.
                    if (!IsEditing) return;

                    TextBox textBox = editPart as TextBox;
                    if (textBox != null)
                    {
                        if (editPart.Focus())
                        {
                            // The text is reset to DefaultText only after focus succeeds, so each
                            // session starts from DefaultText and SelectAll lets typing replace
                            // it.
                            textBox.Text = this.DefaultText;
                            textBox.SelectAll();
                        }
                        else SetInputTextboxFocus();
                    }
                    else if (editPart is ToggleButton)
                    {
                        // For a toggle editor only the control's Text is reset; there is nothing
                        // to focus or select.
                        Text = this.DefaultText;
                    }
                }));
            });
        }
    }
}
