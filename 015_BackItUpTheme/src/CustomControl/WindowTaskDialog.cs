/*
 * Builds its whole layout in code: text blocks, check boxes and an expander bound to the dialog's
 * info objects, plus a button row filled from Buttons when the window loads. The caller fills
 * Heading, Description, Buttons and the info objects, then calls ShowDialogHandleCloseButton or
 * ShowDialog. Afterwards it reads PressedButtonId and the check box states. CloseDialog lets
 * another thread end the dialog.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BackItUp.Theme.CustomControl
{
    /// <summary>
    /// A message dialog with a heading, a description, an optional check box, keep-backups check
    /// box and details expander, and a button for each entry of Buttons. A button closes the dialog
    /// and is kept in PressedButtonId: Yes shows as true, the others as false. Closing the dialog
    /// otherwise leaves TaskCancelButton.
    /// </summary>
    public class WindowTaskDialog : Window
    {
        /// <summary>
        /// Kept as a field so AddButtons can fill it after the rest of the layout has been built.
        /// </summary>
        private readonly StackPanel buttonPanel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
        /// <summary>
        /// Set only by a button click; ShowDialogHandleCloseButton reads it once the dialog has
        /// closed.
        /// </summary>
        private bool isButtonPressed;

        public WindowTaskDialog()
        {
            // The info objects are created before the layout below because the bindings use them
            // as their source. Their setters are private, so those bindings stay attached to the
            // same objects.
            Buttons = new ObservableCollection<ButtonInfo>();
            CheckBox = new CheckBoxInfo();
            KeepBackupsCheckBox = new CheckBoxInfo();
            Expander = new ExpanderInfo();
            PressedButtonId = TaskDialogButton.TaskCancelButton;
            SizeToContent = SizeToContent.Height;
            Width = 460;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Title = "Ellemex BackItUp";

            var panel = new StackPanel { Margin = new Thickness(16) };
            // Heading and Description raise no change notification, so a value set after the
            // binding has read them does not show.
            panel.Children.Add(Text("Heading", this, FontWeights.Bold));
            panel.Children.Add(Text("Description", this, FontWeights.Normal));
            panel.Children.Add(Box(CheckBox));
            panel.Children.Add(Box(KeepBackupsCheckBox));
            // The expander's body, heading and visibility all bind to the Expander info object,
            // which starts collapsed.
            var expander = new Expander { Visibility = Visibility.Collapsed, Content = Text("ExpanderBodyText", Expander, FontWeights.Normal) };
            expander.SetBinding(HeaderedContentControl.HeaderProperty, new Binding("ExpanderHeadingText") { Source = Expander });
            expander.SetBinding(VisibilityProperty, new Binding("ExpanderVisibility") { Source = Expander });
            panel.Children.Add(expander);
            panel.Children.Add(buttonPanel);
            Content = panel;
            // Buttons are built at load time, so Buttons must be filled before the dialog is
            // shown; entries added later get no button.
            Loaded += (s, e) => AddButtons();
        }

        public string Heading { get; set; }

        public string Description { get; set; }

        public ObservableCollection<ButtonInfo> Buttons { get; private set; }

        public CheckBoxInfo CheckBox { get; private set; }

        public CheckBoxInfo KeepBackupsCheckBox { get; private set; }

        public ExpanderInfo Expander { get; private set; }

        public TaskDialogButton PressedButtonId { get; private set; }

        /// <summary>Shows the dialog; isHandleCloseButton tells afterwards whether it was closed without a button.</summary>
        /// <summary>Closes the dialog (from any thread) with no button pressed.</summary>
        public void CloseDialog()
        {
            // Dispatcher.Invoke runs Close on the window's thread and waits for it.
            // isButtonPressed stays false, so this counts as a close without a button.
            Dispatcher.Invoke(new System.Action(Close));
        }

        public bool? ShowDialogHandleCloseButton(ref bool? isHandleCloseButton)
        {
            bool? result = ShowDialog();
            // Example: pressing Yes gives a result of true and isHandleCloseButton false. Closing
            // from the title bar gives isHandleCloseButton true and leaves PressedButtonId at
            // TaskCancelButton.
            isHandleCloseButton = !isButtonPressed;
            return result;
        }

        private void AddButtons()
        {
            foreach (ButtonInfo info in Buttons)
            {
                // An empty description gives no tooltip rather than an empty one.
                var button = new Button { Content = info.MainText, ToolTip = string.IsNullOrEmpty(info.Description) ? null : info.Description, MinWidth = 80, Margin = new Thickness(8, 16, 0, 0) };
                // The id is copied when the button is built, so a later change to info.Id does not
                // alter what the click reports.
                TaskDialogButton id = info.Id;
                button.Click += (s, e) =>
                {
                    isButtonPressed = true;
                    PressedButtonId = id;
                    // Setting DialogResult closes a window shown with ShowDialog. Only Yes gives
                    // true; every other button gives false.
                    DialogResult = id == TaskDialogButton.TaskYesButton;
                };
                buttonPanel.Children.Add(button);
            }
        }

        private static TextBlock Text(string path, object source, FontWeight weight)
        {
            var text = new TextBlock { TextWrapping = TextWrapping.Wrap, FontWeight = weight, Margin = new Thickness(0, 0, 0, 8) };
            // Each text block binds one property path on the given source, wraps its text and
            // leaves 8 units of space below.
            text.SetBinding(TextBlock.TextProperty, new Binding(path) { Source = source });
            return text;
        }

        private static CheckBox Box(CheckBoxInfo info)
        {
            var box = new CheckBox();
            box.SetBinding(ContentControl.ContentProperty, new Binding("CheckBoxText") { Source = info });
            box.SetBinding(VisibilityProperty, new Binding("CheckBoxVisibility") { Source = info });
            // TwoWay writes the user's tick back to IsChecked, which the caller reads after the
            // dialog closes.
            box.SetBinding(ToggleButtonIsChecked, new Binding("IsChecked") { Source = info, Mode = BindingMode.TwoWay });
            return box;
        }

        private static readonly DependencyProperty ToggleButtonIsChecked = System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty;

        /// <summary>A button of the dialog.</summary>
        public class ButtonInfo
        {
            public TaskDialogButton Id { get; set; }

            public string MainText { get; set; }

            public string Description { get; set; }
        }

        /// <summary>A check box of the dialog; hidden until made visible.</summary>
        public class CheckBoxInfo : INotifyPropertyChanged
        {
            private string checkBoxText;
            private Visibility checkBoxVisibility = Visibility.Collapsed;
            private bool isChecked;

            public event PropertyChangedEventHandler PropertyChanged;

            public string CheckBoxText
            {
                get { return checkBoxText; }
                // Each setter raises PropertyChanged even when the value is unchanged.
                set { checkBoxText = value; OnPropertyChanged("CheckBoxText"); }
            }

            public Visibility CheckBoxVisibility
            {
                get { return checkBoxVisibility; }
                set { checkBoxVisibility = value; OnPropertyChanged("CheckBoxVisibility"); }
            }

            public bool IsChecked
            {
                get { return isChecked; }
                set { isChecked = value; OnPropertyChanged("IsChecked"); }
            }

            private void OnPropertyChanged(string name)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>The details expander of the dialog; hidden until made visible.</summary>
        public class ExpanderInfo : INotifyPropertyChanged
        {
            private Visibility expanderVisibility = Visibility.Collapsed;
            private string expanderHeadingText;
            private string expanderBodyText;

            public event PropertyChangedEventHandler PropertyChanged;

            public Visibility ExpanderVisibility
            {
                get { return expanderVisibility; }
                set { expanderVisibility = value; OnPropertyChanged("ExpanderVisibility"); }
            }

            public string ExpanderHeadingText
            {
                get { return expanderHeadingText; }
                set { expanderHeadingText = value; OnPropertyChanged("ExpanderHeadingText"); }
            }

            public string ExpanderBodyText
            {
                get { return expanderBodyText; }
                set { expanderBodyText = value; OnPropertyChanged("ExpanderBodyText"); }
            }

            private void OnPropertyChanged(string name)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
