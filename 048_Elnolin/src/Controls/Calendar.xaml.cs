/*
 * A date-picker style control: a toggle button (CalendarButton) opens and closes a popup that
 * holds a calendar (calerdar). IsOpen follows the popup's state. Self_Loaded attaches handlers and
 * Self_Unloaded detaches the same set: the button's Checked and Unchecked,
 * PreviewMouseLeftButtonDown on the application's windows, PropertyChanged of the bound date
 * object, the popup's Closed, and the main window's LocationChanged. The popup closes on a click
 * outside the calendar and button, on a move of the main window, or when the date object's Value
 * changes. Keys can open or close it and page the displayed month or year.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Ellemex.Framework.ApplicationLocalization;
using System.Globalization;
using System.ComponentModel;

namespace Elnolin.Controls
{
    /// <summary>
    /// Interaction logic for Calendar.xaml
    /// </summary>
    public partial class Calendar : UserControl
    {
        // Using a DependencyProperty as the backing store for IsOpen.  This enables animation, styling, binding, etc...
        private static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(Calendar), new UIPropertyMetadata(false));
        /// <summary>
        /// CalendarButton_Checked sets this to true; unchecking the button or closing the popup
        /// sets it to false. No property-changed callback is registered, so setting it from outside
        /// has no effect in this code-behind.
        /// </summary>
        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }
        public Calendar()
        {
            InitializeComponent();
            // Subscriptions are made on Loaded and removed on Unloaded, so every load/unload cycle
            // attaches and then detaches the same handlers.
            Loaded += Self_Loaded;
            Unloaded += Self_Unloaded;
        }


        private void Self_Loaded(object sender, RoutedEventArgs e)
        {
            this.CalendarButton.Checked += CalendarButton_Checked;

            this.CalendarButton.Unchecked += new RoutedEventHandler(CalendarButton_Unchecked);

            // Only windows open at load time are hooked. A window opened later gets no handler, so
            // clicks in it do not close the popup.
            foreach (Window win in Application.Current.Windows)
            {
                if (win != null)
                {
                    win.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(Window_PreviewMouseLeftButtonDown);
                }
            }
            if (ViewModel != null && ViewModel.ChangedDateTimeObject != null)
            {
                ViewModel.ChangedDateTimeObject.PropertyChanged += ChangedDateTimeObject_PropertyChanged;
            }
            //  Adding close event
            popup.Closed += new EventHandler(Popup_Closed);
            // A WPF Popup does not follow its owner window when that window moves, so moving the
            // main window closes the popup.
            Application.Current.MainWindow.LocationChanged += new EventHandler(MainWindow_LocationChanged);
        }

        // Close popup if Main window position changed
        void MainWindow_LocationChanged(object sender, EventArgs e)
        {
            this.popup.IsOpen = false;
        }

        /// <summary>
        /// Check toogle button state if popup closed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Popup_Closed(object sender, EventArgs e)
        {
            this.CalendarButton.IsChecked = false;
            this.IsOpen = false;
        }
        private void Self_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing a handler through a new delegate works because delegates compare equal when
            // they have the same target and method.
            CalendarButton.Checked -= new RoutedEventHandler(CalendarButton_Checked);
            CalendarButton.Unchecked -= new RoutedEventHandler(CalendarButton_Unchecked);

            // Windows that were never subscribed cause no error, because removing a handler that
            // was not added does nothing.
            foreach (var win in Application.Current.Windows)
            {
                if (win != null)
                {
                    (win as Window).PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(Window_PreviewMouseLeftButtonDown);
                }
            }

            if (ViewModel != null && ViewModel.ChangedDateTimeObject != null)
            {
                ViewModel.ChangedDateTimeObject.PropertyChanged -= ChangedDateTimeObject_PropertyChanged;
            }
            popup.Closed -= new EventHandler(Popup_Closed);
            Application.Current.MainWindow.LocationChanged -= new EventHandler(MainWindow_LocationChanged);
        }

        /// <summary>
        /// DataContext must be a MediaInfoViewModel. Another type throws InvalidCastException on
        /// the cast, and a null DataContext throws when DateReleased is read.
        /// </summary>
        private Elnolin.Sdk.Helper.MediaItemInfo ViewModel
        {
            get { return ((Elnolin.ViewModels.MediaInfoViewModel)DataContext).DateReleased; }
        }

        // Close popup onSave
        private void ChangedDateTimeObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to Value closes the popup. Notifications about any other property are
            // ignored.
            if (e.PropertyName.Equals("Value", StringComparison.Ordinal))
            {
                this.CalendarButton.IsChecked = false;
            }
        }

        /// <summary>
        /// This runs in the tunneling phase, before the clicked element sees the click. The toggle
        /// button is excluded: otherwise this handler would uncheck it, and the button's own click
        /// would then check it again and reopen the popup.
        /// </summary>
        void Window_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.CalendarButton != null
                &&
                !(IsMouseOverElement(e, this.calerdar)
                  ||
                  IsMouseOverElement(e, this.CalendarButton)))
            {
                this.CalendarButton.IsChecked = false;
            }
        }

        /// <summary>
        /// Used to block colendar close (ckick click calendar) if pop was risen
        /// </summary>         
        private static bool IsMouseOverElement(MouseButtonEventArgs e, FrameworkElement element)
        {

            // A hidden element never counts as hit. Otherwise the click point is taken relative to
            // the element's top-left corner and tested against its bounding box, edges included.
            // For example, a 200×150 element counts (200,150) as a hit but not (-1,10).
            if (!element.IsVisible)
            {
                return false;
            }

            var position = e.GetPosition(element);
            if (position.X >= 0 && position.X <= element.ActualWidth && position.Y >= 0 && position.Y <= element.ActualHeight)
            {
                return true;
            }
            return false;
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
        /// <summary>
        /// Marks the mouse-up as handled so the event stops routing past the calendar.
        /// </summary>
        private void calerdar_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Processes PreviewKeyDown event
        /// </summary>
        /// <param name="e">The KeyEventArgs</param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            // IsFocused is true only for the element itself, so focus on a child part inside the
            // calendar does not enable these keys.
            if (!(CalendarButton.IsFocused || calerdar.IsFocused))
            {
                return;
            }

            switch (e.Key)
            {
                // F4 sets popup.IsOpen directly, so the toggle button is not checked.
                case Key.F4:
                    popup.IsOpen = true;
                    break;
                // While Alt is held, WPF reports Key.System and puts the real key in SystemKey.
                // Alt+Down opens the popup; Alt+Up closes it, and the popup's Closed event then
                // unchecks the button.
                case Key.System:
                    if (e.SystemKey == Key.Down && (e.KeyboardDevice.Modifiers & ModifierKeys.Alt) != 0)
                    {
                        popup.IsOpen = true;
                    }
                    else if (e.SystemKey == Key.Up && (e.KeyboardDevice.Modifiers & ModifierKeys.Alt) != 0)
                    {
                        popup.IsOpen = false;
                    }
                    break;
                // Works only while the popup is open. It moves the displayed date one month
                // forward, or one year with Ctrl. AddMonths clamps the day, so January 31 becomes
                // the last day of February.
                case Key.PageUp:
                    if (!popup.IsOpen)
                    {
                        break;
                    }
                    if ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) != 0)
                    {
                        calerdar.DisplayDate = calerdar.DisplayDate.AddYears(1);
                    }
                    else
                    {
                        calerdar.DisplayDate = calerdar.DisplayDate.AddMonths(1);
                    }
                    break;
                // Mirrors PageUp, moving one month back, or one year back with Ctrl.
                case Key.PageDown:
                    if (!popup.IsOpen)
                    {
                        break;
                    }
                    if ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) != 0)
                    {
                        calerdar.DisplayDate = calerdar.DisplayDate.AddYears(-1);
                    }
                    else
                    {
                        calerdar.DisplayDate = calerdar.DisplayDate.AddMonths(-1);
                    }
                    break;
            }

        }
    }
}
