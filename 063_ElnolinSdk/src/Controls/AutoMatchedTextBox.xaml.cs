/*
 * A WPF control that shows its value in a text block and switches to a text box for editing. While
 * the user types, it lists up to ten suggestions from MatchedItems in a popup. The IsEditing
 * property drives the switch. Editing starts on a click, or on a double-click in drag-drop mode,
 * or on F2 in a focusable ancestor. It ends on Enter, Tab, Escape, a list click or a click
 * elsewhere in a hooked window. A confirmed value raises TextConfirmed and replaces ConfirmedText,
 * and typed or picked text raises TextChanged. Loaded attaches all handlers and Unloaded detaches
 * them, so they follow the control's lifetime in the visual tree.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Ellemex.Library.Extensions;
using Ellemex.Library.Helper;


namespace Elnolin.Sdk.Controls
{
    /// <summary>
    /// Interaction logic for AutoMatchedTextBox.xaml
    /// </summary>
    public partial class AutoMatchedTextBox : UserControl
    {
        /// <summary>
        /// Caps the suggestion list: AutoMatch takes at most this many prefix matches, then fills
        /// any remaining slots with substring matches.
        /// </summary>
        private const int MaxMatchedResult = 10;
        /// <summary>
        /// Nearest focusable ancestor, found on Loaded; it carries the F2 KeyDown subscription, and
        /// Unloaded detaches the handler and clears the reference.
        /// </summary>
        private FrameworkElement focusableParent;

        /// <summary>
        /// Markers that BuildBbcodeString puts around the matched part of DisplayName; for example
        /// "Apple" searched with "PP" becomes "A[B]pp[/B]le", keeping the source casing.
        /// </summary>
        private const string BoldStyleHeader = "[B]";
        private const string BoldStyleTailer = "[/B]";

        #region Dependency Properties
        /// <summary>
        /// When true, a mouse-up on the list confirms the selected item at once; when false, the
        /// click only copies the item's name into the text box.
        /// </summary>
        private static readonly DependencyProperty IsClickConfirmedProperty =
            DependencyProperty.Register("IsClickConfirmed",
            typeof(bool),
            typeof(AutoMatchedTextBox),
            new UIPropertyMetadata(false));

        /// <summary>
        /// When true, clicking outside the control ends editing without confirming, so only
        /// keyboard or list confirmation raises TextConfirmed.
        /// </summary>
        private static readonly DependencyProperty OnlyEnterKeyConfirmProperty =
            DependencyProperty.Register("OnlyEnterKeyConfirm",
            typeof(bool),
            typeof(AutoMatchedTextBox),
            new UIPropertyMetadata(false));

        /// <summary>
        /// Receives a new ConfirmedText object on every accepted confirmation, so bindings observe
        /// a change even when the text repeats.
        /// </summary>
        private static readonly DependencyProperty ConfirmedTextProperty =
            DependencyProperty.Register("ConfirmedText",
            typeof(ConfirmedText),
            typeof(AutoMatchedTextBox));

        /// <summary>
        /// Read as the value to confirm when no list item is selected; with IsKeepInputText it is
        /// exchanged with DefaultText when editing starts and ends.
        /// </summary>
        private static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text",
            typeof(string),
            typeof(AutoMatchedTextBox),
            new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// When true, entering edit mode restores Text from DefaultText and leaving stores Text
        /// back into DefaultText; it also lets a confirmation equal to DefaultText through.
        /// </summary>
        private static readonly DependencyProperty IsKeepInputTextProperty =
            DependencyProperty.Register("IsKeepInputText",
            typeof(bool),
            typeof(AutoMatchedTextBox),
            new UIPropertyMetadata(false));

        /// <summary>
        /// The committed value: typed text equal to it, ignoring case, starts no search, and it is
        /// reported as OldValue on confirmation.
        /// </summary>
        private static readonly DependencyProperty DefaultTextProperty =
            DependencyProperty.Register("DefaultText",
            typeof(string),
            typeof(AutoMatchedTextBox),
            new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Binds two-way with PropertyChanged updates, so a bound source follows every edit-mode
        /// switch at once; changes go through the static callback to the instance handler.
        /// </summary>
        private static readonly DependencyProperty IsEditingProperty =
            DependencyProperty.Register("IsEditing",
            typeof(bool),
            typeof(AutoMatchedTextBox),
            new FrameworkPropertyMetadata(IsEditing_Changed)
            {
                BindsTwoWayByDefault = true,
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

        /// <summary>
        /// Candidate pool searched on every keystroke; AutoMatch overwrites the DisplayName of each
        /// item it returns.
        /// </summary>
        private static readonly DependencyProperty MatchedItemsProperty =
            DependencyProperty.Register("MatchedItems",
            typeof(IEnumerable<MatchedItemMetadata>),
            typeof(AutoMatchedTextBox));

        private static readonly DependencyProperty RetrieveMatchedItemsProperty =
            DependencyProperty.Register("RetrieveMatchedItems",
            typeof(Action<string, Action<IEnumerable<MatchedItemMetadata>>>),
            typeof(AutoMatchedTextBox));

        /// <summary>
        /// Read only by SetControlStyles during Loaded, so a later change takes effect when the
        /// control next loads.
        /// </summary>
        private static readonly DependencyProperty AutoMatchedStyleProperty =
            DependencyProperty.Register("AutoMatchedStyle",
            typeof(AutoMatchedStyle),
            typeof(AutoMatchedTextBox),
            new UIPropertyMetadata(AutoMatchedStyle.Transparent));

        /// <summary>
        /// Switches the gesture that starts editing from a single press to a double-click, and
        /// toggles the shared drag source while not editing.
        /// </summary>
        private static readonly DependencyProperty IsDragDropSupportedProperty =
            DependencyProperty.Register("IsDragDropSupported",
            typeof(bool),
            typeof(AutoMatchedTextBox),
            new UIPropertyMetadata(false));

        /// <summary>
        /// True limits the suggestion list to the control's ActualWidth; false uses a fixed 350.
        /// </summary>
        private static readonly DependencyProperty IsLimitedMatchResultWidthProperty =
            DependencyProperty.Register("IsLimitedMatchResultWidth",
            typeof(bool),
            typeof(AutoMatchedTextBox),
            new UIPropertyMetadata(true));

        private static readonly DependencyProperty ControlHeightProperty =
            DependencyProperty.Register("ControlHeight", 
            typeof(double), 
            typeof(AutoMatchedTextBox), 
            new UIPropertyMetadata(22d));
        # endregion

        #region Constructor
        /// <summary>
        /// Event wiring happens in Loaded rather than here, so Unloaded can undo it and a reloaded
        /// control wires itself again.
        /// </summary>
        public AutoMatchedTextBox()
        {
            InitializeComponent();
            this.Loaded += Self_Loaded;
            this.Unloaded += Self_Unloaded;
        }
        #endregion

        #region Public Properties
        public bool IsClickConfirmed
        {
            get { return (bool)GetValue(IsClickConfirmedProperty); }
            set { SetValue(IsClickConfirmedProperty, value); }
        }

        public bool OnlyEnterKeyConfirm
        {
            get { return (bool)GetValue(OnlyEnterKeyConfirmProperty); }
            set { SetValue(OnlyEnterKeyConfirmProperty, value); }
        }

        public ConfirmedText ConfirmedText
        {
            get { return (ConfirmedText)GetValue(ConfirmedTextProperty); }
            set { SetValue(ConfirmedTextProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool IsKeepInputText
        {
            get { return (bool)GetValue(IsKeepInputTextProperty); }
            set { SetValue(IsKeepInputTextProperty, value); }
        }

        public string DefaultText
        {
            get { return (string)GetValue(DefaultTextProperty); }
            set { SetValue(DefaultTextProperty, value); }
        }

        public bool IsEditing
        {
            get { return (bool)GetValue(IsEditingProperty); }
            set { SetValue(IsEditingProperty, value); }
        }

        public IEnumerable<MatchedItemMetadata> MatchedItems
        {
            get { return (IEnumerable<MatchedItemMetadata>)GetValue(MatchedItemsProperty); }
            set { SetValue(MatchedItemsProperty, value); }
        }

        public Action<string, Action<IEnumerable<MatchedItemMetadata>>> RetrieveMatchedItems
        {
            get { return (Action<string, Action<IEnumerable<MatchedItemMetadata>>>)GetValue(RetrieveMatchedItemsProperty); }
            set { SetValue(RetrieveMatchedItemsProperty, value); }
        }

        public AutoMatchedStyle AutoMatchedStyle
        {
            get { return (AutoMatchedStyle)GetValue(AutoMatchedStyleProperty); }
            set { SetValue(AutoMatchedStyleProperty, value); }
        }

        public bool IsDragDropSupported
        {
            get { return (bool)GetValue(IsDragDropSupportedProperty); }
            set { SetValue(IsDragDropSupportedProperty, value); }
        }

        public bool IsLimitedMatchResultWidth
        {
            get { return (bool)GetValue(IsLimitedMatchResultWidthProperty); }
            set { SetValue(IsLimitedMatchResultWidthProperty, value); }
        }

        public double ControlHeight
        {
            get { return (double)GetValue(ControlHeightProperty); }
            set { SetValue(ControlHeightProperty, value); }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Tests the click against the element's own bounds, with the position taken relative to
        /// the element; for example (-3, 5) is outside. A hidden element never counts as hit.
        /// </summary>
        private static bool IsMouseOverElement(MouseButtonEventArgs e, FrameworkElement element)
        {
            if (!element.IsVisible)
            {
                return false;
            }

            var relativePosition = e.GetPosition(element);
            if (relativePosition.X >= 0 && relativePosition.X <= element.ActualWidth && relativePosition.Y >= 0 && relativePosition.Y <= element.ActualHeight) 
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes every handler Loaded added, including the hook on each window, so windows and
        /// the ancestor no longer hold delegates to this control.
        /// </summary>
        private void Self_Unloaded(object sender, RoutedEventArgs e)
        {
            this.MouseDoubleClick -= Self_MouseDoubleClick;
            this.PreviewMouseLeftButtonDown -= Self_PreviewMouseLeftButtonDown;
            if (inputTextBox != null)
            {
                inputTextBox.TextChanged -= inputTextBox_TextChanged;
            }
            
            // Removing a handler from a window that never received it has no effect, so every
            // current window can be walked.
            foreach (var window in Application.Current.Windows)
            {
                ((Window)window).PreviewMouseLeftButtonDown -= Window_PreviewMouseLeftButtonDown;
            }

            if (focusableParent != null)
            {
                focusableParent.KeyDown -= parent_KeyDown;
                focusableParent = null;
            }
        }

        private void Self_Loaded(object sender, RoutedEventArgs e)
        {
            this.MouseDoubleClick += Self_MouseDoubleClick;
            this.PreviewMouseLeftButtonDown += Self_PreviewMouseLeftButtonDown;
            if (inputTextBox != null)
            {
                // Removed before being added so that a second Loaded does not stack two
                // TextChanged handlers.
                inputTextBox.TextChanged -= inputTextBox_TextChanged;
                inputTextBox.TextChanged += inputTextBox_TextChanged;
            }
            // Only windows open at this moment get the outside-click hook.
            foreach (var window in Application.Current.Windows)
            {
                ((Window)window).PreviewMouseLeftButtonDown += Window_PreviewMouseLeftButtonDown;
            }

            SetControlStyles();

            // The predicate picks the nearest ancestor whose Focusable is true; F2 pressed there
            // starts editing.
            focusableParent = this.TryFindAncestor<FrameworkElement>(item => item.Focusable);
            if (focusableParent != null)
            {
                focusableParent.KeyDown += parent_KeyDown;
            }
        }

        /// <summary>
        /// The Preview event fires before child elements handle the press, so any left press on the
        /// control starts editing in normal mode.
        /// </summary>
        private void Self_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!IsDragDropSupported)
            {
                IsEditing = true;
            }
        }

        /// <summary>
        /// In drag-drop mode single presses are left for dragging; only a double-click enters edit
        /// mode, and it is marked handled.
        /// </summary>
        private void Self_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (IsDragDropSupported)
            {
                IsEditing = true;
                e.Handled = true;
            }
        }

        /// <summary>
        /// F2 only starts editing when the control is enabled; handled so the ancestor does nothing
        /// further with it.
        /// </summary>
        private void parent_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2 && IsEnabled)
            {
                IsEditing = true;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Runs for clicks anywhere in a hooked window. Clicks on the text box or the suggestion
        /// list return early, and so does a missing part, so editing continues.
        /// </summary>
        private void Window_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (inputTextBox == null || IsMouseOverElement(e, inputTextBox))
            {
                return;
            }
            if (listBox == null || IsMouseOverElement(e, listBox))
            {
                return;
            }

            // An outside click confirms the current Text unless OnlyEnterKeyConfirm is set, then
            // leaves edit mode either way.
            if (IsEditing == true)
            {
                if (!OnlyEnterKeyConfirm)
                {
                    var assignedText = Text;
                    OnTextConfirmed(assignedText, Key.None);
                }
            
                // Capture the PreviewMouseLeftButtonDown event
                // because some click behaviors will switch focus to other element
                IsEditing = false;   
            }
            
            ForceClosePopup();
        }

        /// <summary>
        /// Compares the boxed old and new values and only forwards a real change to the instance
        /// method.
        /// </summary>
        private static void IsEditing_Changed(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!e.NewValue.Equals(e.OldValue))
            {
                ((AutoMatchedTextBox)sender).IsEditing_Changed((bool)e.NewValue);
            }
        }

        /// <summary>
        /// Entering edit mode restores or clears the text, shows the text box and focuses it
        /// asynchronously. Leaving saves Text when IsKeepInputText is set, shows the block again
        /// and empties and closes the suggestion popup.
        /// </summary>
        private void IsEditing_Changed(bool newValue)
        {
            if (newValue)
            {
                if (IsKeepInputText)
                {
                    Text = DefaultText;
                }
                else
                {
                    inputTextBox.Text = string.Empty;
                }

                // Hidden rather than Collapsed, so the element still holds its layout space while
                // the other one shows.
                inputTextBox.Visibility = Visibility.Visible;
                textBlock.Visibility = Visibility.Hidden;
                SetInputTextboxFocus();
            }
            else
            {
                if (IsKeepInputText)
                {
                    DefaultText = Text;
                }
                
                inputTextBox.Visibility = Visibility.Hidden;
                textBlock.Visibility = Visibility.Visible;

                InternalClosePopup();
                listBox.ItemsSource = null;
                ForceClosePopup();
            }

            if (IsDragDropSupported)
            {
                // The control serves as a drag source only while it is not being edited.
                AutoMatchedDragDrop.Instance.IsDragSource = !newValue;
            }
        }

        /// <summary>
        /// If double-click on control, the control is looked like something been selected.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void inputTextBox_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Update the ItemList if the text is changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void inputTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty box or one equal to DefaultText returns before the list is cleared, so any
            // open suggestions stay as they were.
            if (string.IsNullOrEmpty(inputTextBox.Text)
                || string.Compare(inputTextBox.Text, DefaultText, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return;
            }

            // oldText is null and newText is non-empty here, so TextChanged is raised on every
            // edit that gets this far.
            OnTextChanged(inputTextBox.Text, null);

            if (IsEditing && !string.IsNullOrWhiteSpace(inputTextBox.Text))
            {
                // The search text is upper-cased invariantly; AutoMatch upper-cases names with
                // CurrentUICulture before comparing.
                var searchText = inputTextBox.Text.ToUpperInvariant();

                if (MatchedItems != null && MatchedItems.Any())
                {
                    var matchedResult = AutoMatch(MatchedItems, null, searchText);
                    if (matchedResult)
                    {
                        return;
                    }
                }
            }

            // Reached when not editing, when the text is whitespace, when there are no items or
            // when nothing matched; the popup closes.
            listBox.ItemsSource = null;
            InternalClosePopup();
        }

        /// <summary>
        /// Matches in two passes. Take runs before OrderBy, so the first ten hits in source order
        /// are then sorted. For example, with items "Cart", "Scarf" and "Car" and search "CAR", the
        /// prefix pass gives Car, Cart and the substring pass adds Scarf.
        /// </summary>
        private bool AutoMatch(IEnumerable<MatchedItemMetadata> items, IEnumerable<MatchedItemMetadata> matched, string searchText)
        {
            var builder = new StringBuilder();
            var results = items.Where(item => item.Name.ToUpper(CultureInfo.CurrentUICulture).StartsWith(searchText, StringComparison.CurrentCultureIgnoreCase))
                    .Take(MaxMatchedResult).OrderBy(item => item.Name).ToList();

            // Substring matches only fill the slots the prefix pass left; ten prefix hits leave
            // none.
            if (results.Count < MaxMatchedResult)
            {
                var resultCount = MaxMatchedResult - results.Count;
                // The exclusion uses reference equality, since MatchedItemMetadata does not
                // override Equals; Contains here is an ordinal, case-sensitive test on the
                // upper-cased name.
                var extResults = items.Where(item => !results.Contains(item) && item.Name.ToUpper(CultureInfo.CurrentUICulture).Contains(searchText))
                        .Take(resultCount).OrderBy(item => item.Name);
                if (extResults.Any())
                {
                    results.AddRange(extResults);
                }
            }
            
            // The extra matched items are appended, sorted by name; Union drops those already
            // present, by reference. The caller passes null, so this is skipped there.
            if (!matched.IsNullOrEmpty())
            {
                results = results.Union(matched.OrderBy(item => item.Name)).ToList();
            }

            if (results.Any())
            {
                foreach (var item in results)
                {
                    // One builder serves every item; BuildBbcodeString clears it before each use.
                    item.DisplayName = BuildBbcodeString(builder, item.Name, searchText);
                }

                // Replacing ItemsSource and opening the popup; returning true tells the caller not
                // to clear the list.
                listBox.ItemsSource = results;
                InternalOpenPopup();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Wraps only the first occurrence, found ignoring case, and copies the text from source so
        /// its casing is kept; when there is no occurrence the source comes back unchanged.
        /// </summary>
        private static string BuildBbcodeString(StringBuilder builder, string source, string matched)
        {
            builder.Clear();
            var beginIndex = source.IndexOf(matched, StringComparison.OrdinalIgnoreCase);
            if (beginIndex < 0)
            {
                return source;
            }

            if (beginIndex > 0)
            {
                builder.Append(source.Substring(0, beginIndex));
            }
            
            builder.Append(BoldStyleHeader);
            builder.Append(source.Substring(beginIndex, matched.Length));
            builder.Append(BoldStyleTailer);
            
            // Appends the tail only when text remains after the match; a match at the end of the
            // source yields a result ending in the closing marker.
            if ((beginIndex + matched.Length) < source.Length)
            {
                builder.Append(source.Substring(beginIndex + matched.Length));
            }
            return builder.ToString();
        }
        
        /// <summary>
        /// Down and PageDown move the selection forward, Up and PageUp move it back, Enter and Tab
        /// confirm, and Escape leaves without confirming.
        /// </summary>
        private void inputTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Down || e.Key == Key.Next)
            {
                if (listBox != null && listBox.SelectedIndex < listBox.Items.Count)
                {
                    listBox.SelectedIndex++;
                }
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Up || e.Key == Key.Prior)
            {
                // Stepping back from index 0 reaches -1, which clears the selection, so a
                // following Enter confirms the typed Text instead of an item.
                if (listBox != null && listBox.SelectedIndex > -1)
                {
                    listBox.SelectedIndex--;
                }
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Enter || e.Key == Key.Tab)
            {
                InternalClosePopup();

                // With no selection the typed Text is confirmed; otherwise the item's Name and
                // ExtensionData are confirmed.
                if (listBox.SelectedItem == null)
                {
                    var assignedText = Text;
                    OnTextConfirmed(assignedText, e.Key);
                }
                else
                {
                    var selectedItem = (MatchedItemMetadata)listBox.SelectedItem;
                    OnTextConfirmed(selectedItem.Name, e.Key, selectedItem.ExtensionData);
                }

                IsEditing = false;

                // Focusing the window moves keyboard focus away from the now hidden text box.
                var window = Window.GetWindow(this);
                if (window != null)
                {
                    window.Focus();
                }
                
                e.Handled = true;
                return;
            }

            // Escape confirms nothing, but leaving edit mode still copies Text into DefaultText
            // when IsKeepInputText is set.
            if (e.Key == Key.Escape)
            {
                listBox.ItemsSource = null;
                IsEditing = false;
                ForceClosePopup();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Each attempt runs on the UI thread through the dispatcher. When Focus fails, the attempt
        /// schedules another, so retries go on until focus succeeds or editing ends.
        /// </summary>
        private void SetInputTextboxFocus()
        {
            SimpleTaskThreadPool.QueueUserWorkItem(() =>
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (!IsEditing)
                            {
                                return;
                            }
                            
                            if (inputTextBox.Focus())
                            {
                                inputTextBox.SelectAll();
                            }
                            else
                            {
                                SetInputTextboxFocus();
                            }
                        }));

                    Thread.Sleep(100);
                });
        }

        private void listBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Confirmation by click reports Key.Enter as the input key, the same as pressing Enter
            // on a selection.
            if (IsClickConfirmed)
            {
                var selectedItem = (MatchedItemMetadata)listBox.SelectedItem;
                if (selectedItem == null)
                {
                    return;
                }

                OnTextConfirmed(selectedItem.Name, Key.Enter, selectedItem.ExtensionData);

                IsEditing = false;
                ForceClosePopup();

                var window = Window.GetWindow(this);
                if (window != null)
                {
                    window.Focus();
                }
            }
            else
            {
                SaveSelectedListBoxItemText(true);
            }
        }

        private void listBox_KeyDown(object sender, KeyEventArgs e)
        {
            // In WPF Key.Return and Key.Enter are the same value, so either test matches the same
            // key.
            if (e.Key == Key.Enter || e.Key == Key.Return) 
            {
                SaveSelectedListBoxItemText(true);
            }
        }

        /// <summary>
        /// Copies the selected name into the text box while the popup stays open, so arrow keys
        /// preview each item in turn.
        /// </summary>
        private void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listBox != null && listBox.ItemsSource != null && listBox.SelectedIndex > -1)
            {
                SaveSelectedListBoxItemText(false);
            }
        }

        /// <summary>
        /// Detaches TextChanged while writing the name, so the change does not start a new search
        /// that would replace the list being browsed; TextChanged is raised by hand instead.
        /// </summary>
        private void SaveSelectedListBoxItemText(bool isFocusInputTextBox)
        {
            inputTextBox.TextChanged -= inputTextBox_TextChanged;

            if (listBox.SelectedItem != null)
            {
                inputTextBox.Text = ((MatchedItemMetadata)listBox.SelectedItem).Name;
                OnTextChanged(inputTextBox.Text, null);
            }
            
            inputTextBox.Focus();
            inputTextBox.TextChanged += inputTextBox_TextChanged;
            // Puts the caret after the inserted name.
            inputTextBox.CaretIndex = inputTextBox.Text.Length;
            
            // Called on committing actions (click or Enter); the popup closes and focus is
            // requested again.
            if (isFocusInputTextBox)
            {
                InternalClosePopup();
                SetInputTextboxFocus();
            }
        }

        #endregion

        public void ForceClosePopup()
        {

        }

        #region Popup Control
        /// <summary>
        /// Width and state are set only when the popup is closed. Opening clears the selection, so
        /// Enter without arrow keys confirms the typed text, and focus returns to the text box.
        /// </summary>
        private void InternalOpenPopup()
        {
            if (!popup.IsOpen)
            {
                if (IsLimitedMatchResultWidth)
                {
                    listBox.MaxWidth = ActualWidth;
                }
                else
                {
                    listBox.MaxWidth = 350;
                }

                popup.StaysOpen = true;
                popup.IsOpen = true;

                if (listBox != null)
                {
                    listBox.SelectedIndex = -1;
                }
                inputTextBox.Focus();
            }
        }

        private void InternalClosePopup()
        {
            // StaysOpen is cleared before IsOpen so the popup really closes.
            if (popup != null)
            {
                popup.StaysOpen = false;
                popup.IsOpen = false;
            }
        }
        #endregion

        #region Event

        /// <summary>
        /// Raised with the DataContext as sender, not the control itself.
        /// </summary>
        public event EventHandler<TextConfirmedEventArgs> TextConfirmed;

        public event EventHandler<TextConfirmedEventArgs> TextChanged;
        
        /// <summary>
        /// Blank text is ignored. Text equal to DefaultText, in a case-sensitive comparison, is
        /// ignored unless IsKeepInputText is set; for example, DefaultText "Alpha" and new text
        /// "alpha" still confirm.
        /// </summary>
        private void OnTextConfirmed(string newText, Key key, object extensionData = null)
        {
            if (string.IsNullOrWhiteSpace(newText) || (string.Compare(newText, DefaultText, StringComparison.CurrentCulture) == 0 && !IsKeepInputText))
            {
                return;
            }

            var handler = TextConfirmed;
            if (handler != null)
            {
                handler(DataContext, new TextConfirmedEventArgs { OldValue = DefaultText, NewValue = newText, InputKey = key, ExtensionData = extensionData });
            }
            // A new instance each time, so bound targets are notified even for an unchanged value.
            ConfirmedText = new ConfirmedText { OldValue = DefaultText, NewValue = newText, ExtensionData = extensionData };
        }

        /// <summary>
        /// Equal old and new values, including both null, raise nothing.
        /// </summary>
        private void OnTextChanged(string newText, string oldText)
        {
            if (string.Compare(newText, oldText, StringComparison.CurrentCulture) == 0)
            {
                return;
            }

            var handler = TextChanged;
            if (handler != null)
            {
                handler(DataContext, new TextConfirmedEventArgs { OldValue = oldText, NewValue = newText });
            }
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Controls some style by user's <tt>AutoMatchedStyle</tt>.
        /// </summary>
        private void SetControlStyles()
        {
            //控件背景是透明或者为空
            if (Background == Brushes.Transparent || Background == null)
            {
                // A control with no background, or a transparent one, gets a red background here,
                // and a trace message records it.
                Trace.TraceInformation("Must be set background for handle event");
                Background = Brushes.Red;
            }

            //控件边框参数
            if (AutoMatchedStyle == AutoMatchedStyle.SimpleBorder)
            {
                // SimpleBorder and CenterText differ only in horizontal alignment. NoBorder sets a
                // thickness but no brush, and the default Transparent style changes nothing.
                textBlockBorder.BorderThickness = new Thickness(1);
                textBlockBorder.CornerRadius = new CornerRadius(2);
                textBlockBorder.BorderBrush = Application.Current.Resources["Medium2BorderBrush"] as Brush;

                textBlock.HorizontalAlignment = HorizontalAlignment.Left;
                textBlock.VerticalAlignment = VerticalAlignment.Center;
                textBlock.FontStyle = FontStyles.Italic;
                textBlock.Foreground = Brushes.Gray;
            }
            else if (AutoMatchedStyle == AutoMatchedStyle.NoBorder)
            {
                textBlockBorder.BorderThickness = new Thickness(1);
                textBlockBorder.CornerRadius = new CornerRadius(1); ;

                textBlock.HorizontalAlignment = HorizontalAlignment.Left;
                textBlock.VerticalAlignment = VerticalAlignment.Center;
            }
            else if (AutoMatchedStyle == AutoMatchedStyle.CenterText)
            {
                textBlockBorder.BorderThickness = new Thickness(1);
                textBlockBorder.CornerRadius = new CornerRadius(2);
                textBlockBorder.BorderBrush = Application.Current.Resources["Medium2BorderBrush"] as Brush;

                textBlock.HorizontalAlignment = HorizontalAlignment.Center;
                textBlock.VerticalAlignment = VerticalAlignment.Center;
                textBlock.FontStyle = FontStyles.Italic;
                textBlock.Foreground = Brushes.Gray;
            }
        }
        #endregion
    }

    /// <summary>
    /// Indicate an item to apply to the <tt>MatchedItems</tt>
    /// </summary>
    public class MatchedItemMetadata
    {
        /// <summary>
        /// Name is what the search matches and what confirmation reports. DisplayName is rewritten
        /// by AutoMatch with bold markers, and ExtensionData goes unchanged into the confirmation
        /// arguments.
        /// </summary>
        public string Name { get; set; }

        public string Icon { get; set; }

        public bool HasIcon { get; set; }

        public string DisplayName { get; set; }

        public object ExtensionData { get; set; }
    }

    /// <summary>
    /// <tt>AutoMatchedTextBox</tt>'s event arguments.
    /// It has two values: old value and new value.
    /// </summary>
    public class TextConfirmedEventArgs : EventArgs
    {
        /// <summary>
        /// OldValue holds DefaultText at confirmation time. InputKey is Key.None for an outside
        /// click and Key.Enter for a list click, and TextChanged leaves both key and data unset.
        /// </summary>
        public string OldValue { get; internal set; }

        public string NewValue { get; internal set; } 

        public Key InputKey { get; internal set; }

        public object ExtensionData { get; internal set; }
    }

    /// <summary>
    /// Defines the confirmed information.
    /// </summary>
    public class ConfirmedText
    {

        /// <summary>
        /// Carries the same values as the TextConfirmed arguments, without the key; internal
        /// setters let only this assembly fill it.
        /// </summary>
        public string OldValue { get; internal set; }

        public string NewValue { get; internal set; }

        public object ExtensionData { get; internal set; }
    }
}
