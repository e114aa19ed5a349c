/*
 * Date picker built from a toggle button and a popup holding a calendar. Checking the button opens
 * the popup and sets IsOpen, and unchecking closes it. The popup's own Closed event, a move of the
 * main window, or a left click outside the button and calendar also uncheck or close it, for any
 * window that was open when the control loaded. F4 and Alt+Down open the popup, Alt+Up closes it,
 * and PageUp/PageDown page the displayed month. Changing SelectDate closes the popup and raises
 * PropertyChanged for DisplayDate, the formatted text.
 */
namespace Ellemex.Duplicate.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Simple Interaction logic for Calendar.xaml
    /// </summary>
    public partial class Calendar : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Private registration; callers read and write it only through the IsOpen wrapper.
        /// </summary>
        private static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register(
                "IsOpen",
                typeof(bool),
                typeof(Calendar),
                new UIPropertyMetadata(false));

        /// <summary>
        /// Every change of the selected date closes the popup via ChangedDateTime_PropertyChanged.
        /// </summary>
        public static readonly DependencyProperty SelectDateProperty =
            DependencyProperty.Register(
                "SelectDate", 
                typeof(DateTime), 
                typeof(Calendar), 
                new PropertyMetadata(ChangedDateTime_PropertyChanged));

        public Calendar()
        {
            this.InitializeComponent();
            this.Loaded += this.Self_Loaded;
            this.Unloaded += this.Self_Unloaded;

            // The control's root element has the control as its DataContext, so the XAML bindings
            // to DisplayDate and SelectDate resolve against these properties.
            var root = this.Content as FrameworkElement;
            if (root != null)
            {
                root.DataContext = this;
            }
        }

        public bool IsOpen
        {
            get
            {
                return (bool)this.GetValue(IsOpenProperty);
            }

            set
            {
                this.SetValue(IsOpenProperty, value);
            }
        }

        private void Self_Loaded(object sender, RoutedEventArgs e)
        {
            this.CalendarButton.Checked += this.CalendarButton_Checked;
            this.CalendarButton.Unchecked += this.CalendarButton_Unchecked;

            // Only windows present at load time are hooked. The same enumeration in Self_Unloaded
            // removes the handlers.
            foreach (Window window in Application.Current.Windows)
            {
                if (window != null)
                {
                    window.PreviewMouseLeftButtonDown += this.Window_PreviewMouseLeftButtonDown;
                }
            }

            this.popup.Closed += this.Popup_Closed;
            // Any move of the main window closes the popup; Popup_Closed then unchecks the button.
            Application.Current.MainWindow.LocationChanged += this.MainWindow_LocationChanged;
        }

        private void MainWindow_LocationChanged(object sender, EventArgs e)
        {
            this.popup.IsOpen = false;
        }

        private void Popup_Closed(object sender, EventArgs e)
        {
            // Keeps the toggle and IsOpen in step when the popup closes by itself. Without this,
            // the next click would only uncheck the button instead of opening the popup.
            this.CalendarButton.IsChecked = false;
            this.IsOpen = false;
        }

        private void Self_Unloaded(object sender, RoutedEventArgs e)
        {
            this.CalendarButton.Checked -= this.CalendarButton_Checked;
            this.CalendarButton.Unchecked -= this.CalendarButton_Unchecked;

            foreach (Window window in Application.Current.Windows)
            {
                if (window != null)
                {
                    window.PreviewMouseLeftButtonDown -= this.Window_PreviewMouseLeftButtonDown;
                }
            }

            this.popup.Closed -= this.Popup_Closed;
            Application.Current.MainWindow.LocationChanged -= this.MainWindow_LocationChanged;
        }

        private object ViewModel
        {
            get
            {
                return null;
            }
        }

        private void ChangedDateTimeObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Value", StringComparison.Ordinal))
            {
                this.CalendarButton.IsChecked = false;
            }
        }

        private void Window_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicks inside the calendar or on the button are ignored here; the button's own
            // toggle handles its click.
            if (this.CalendarButton == null ||
                Calendar.IsMouseOverElement(e, this.calerdar) ||
                Calendar.IsMouseOverElement(e, this.CalendarButton))
            {
                return;
            }

            this.CalendarButton.IsChecked = false;
        }

        /// <summary>
        /// Hit test by position: e.GetPosition returns the point relative to the element, which
        /// counts as inside when 0 &lt;= X &lt;= ActualWidth and 0 &lt;= Y &lt;= ActualHeight. For
        /// example, a click just left of the element gives X = -5. A hidden element never counts as
        /// hit.
        /// </summary>
        private static bool IsMouseOverElement(MouseButtonEventArgs e, FrameworkElement element)
        {
            if (!element.IsVisible)
            {
                return false;
            }
            var position = e.GetPosition(element);
            return position.X >= 0
                && position.X <= element.ActualWidth
                && position.Y >= 0
                && position.Y <= element.ActualHeight;
        }

        private void CalendarButton_Unchecked(object sender, RoutedEventArgs e)
        {
            this.popup.IsOpen = false;
            this.IsOpen = false;
        }

        private void CalendarButton_Checked(object sender, RoutedEventArgs e)
        {
            this.popup.IsOpen = true;
            this.IsOpen = true;
        }

        private void calerdar_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Marks the calendar's mouse-up as handled, so the event stops routing to parent
            // elements.
            e.Handled = true;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            // Keys are handled only while the button or the calendar itself has focus.
            if (this.CalendarButton.IsFocused ||
                this.calerdar.IsFocused)
            {
                switch (e.Key)
                {
                    case Key.F4:
                        this.popup.IsOpen = true;
                        break;
                    // With Alt held, WPF reports Key.System and puts the real key in SystemKey.
                    case Key.System:
                        if (e.SystemKey == Key.Down && (e.KeyboardDevice.Modifiers & ModifierKeys.Alt) != 0)
                        {
                            this.popup.IsOpen = true;
                        }
                        else if (e.SystemKey == Key.Up && (e.KeyboardDevice.Modifiers & ModifierKeys.Alt) != 0)
                        {
                            this.popup.IsOpen = false;
                        }
                        break;
                    case Key.PageUp:
                        // Paging only happens while the popup is open. PageUp moves forward one
                        // month, or one year with Ctrl; PageDown does the same backward.
                        if (this.popup.IsOpen)
                        {
                            if ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) != 0)
                            {
                                // Control + Pageup 
                                this.calerdar.DisplayDate = this.calerdar.DisplayDate.AddYears(1);
                            }
                            else
                            {
                                // Pageup 
                                this.calerdar.DisplayDate = this.calerdar.DisplayDate.AddMonths(1);
                            }
                        }

                        break;
                    case Key.PageDown:
                        if (this.popup.IsOpen)
                        {
                            if ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) != 0)
                            {
                                // Control + Pagedown 
                                this.calerdar.DisplayDate = this.calerdar.DisplayDate.AddYears(-1);
                            }
                            else
                            {
                                // Pagedown 
                                this.calerdar.DisplayDate = this.calerdar.DisplayDate.AddMonths(-1);
                            }
                        }

                        break;
                    default:
                        break;
                }    
            }
        }

        /// <summary>
        /// get or sets the selected date.
        /// </summary>
        public DateTime SelectDate
        {
            get
            {
                return (DateTime)this.GetValue(Calendar.SelectDateProperty);
            }

            set
            {
                this.SetValue(Calendar.SelectDateProperty, value);
            }
        }

        /// <summary>
        /// The close popup.
        /// </summary>
        public void ClosePopup()
        {
            this.popup.IsOpen = false;
        }

        /// <summary>
        /// Closes the popup, then announces DisplayDate so bindings re-read the formatted text for
        /// the new date. SelectDate itself is a dependency property and notifies its bindings
        /// without this event.
        /// </summary>
        private static void ChangedDateTime_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Calendar).IsOpen = false;
            (d as Calendar).ClosePopup();
            var handler = (d as Calendar).PropertyChanged;
            if (handler != null)
            {
                handler(d, new System.ComponentModel.PropertyChangedEventArgs("DisplayDate"));
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public string DisplayDate
        {
            get
            {
                // In a .NET custom format, "/" stands for the current culture's date separator.
                // The text may therefore show dashes or dots instead of slashes.
                return this.SelectDate.ToString("yyyy/MM/dd");
            }
        }
    }
}
