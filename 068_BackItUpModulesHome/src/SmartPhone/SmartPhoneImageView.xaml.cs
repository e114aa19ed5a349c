/*
 * Cycles an inner list box's selection through its items every two seconds while the control is
 * visible, wrapping back to the first item after the last. Becoming visible resets the selection
 * to the first item and starts the timer, and becoming hidden stops it. The timer raises Elapsed
 * on a thread-pool thread, so each tick is posted to the UI dispatcher before it touches the list.
 */
using System;
using System.Collections;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace BackItUp.Modules.Home.SmartPhone
{
    public partial class SmartPhoneImageView : UserControl
    {
        private readonly Timer _timer;
        public SmartPhoneImageView()
        {
            InitializeComponent();

            _timer = new Timer();

            IsVisibleChanged += SmartPhoneImageView_IsVisibleChanged;
        }

        private void SmartPhoneImageView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var isVisible = (bool) e.NewValue;
            if (isVisible)
            {
                Dispatcher.BeginInvoke(new Action(() => { listbox.SelectedIndex = 0; }));
                // Attached on every show and detached on every hide; since visibility alternates,
                // this keeps a single subscription while the control is visible.
                _timer.Elapsed += OnChangingPhoneImageTimer;
                _timer.Interval = 2000;
                _timer.Start();
            }
            else
            {
                _timer.Stop();
                _timer.Elapsed -= OnChangingPhoneImageTimer;
            }
        }

        private void OnChangingPhoneImageTimer(object source, ElapsedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (listbox.ItemsSource == null)
                {
                    return;
                }
                int selectedIndex = listbox.SelectedIndex;
                selectedIndex++;
                // Wraps to the start: with 4 items, index 3 becomes 4, which is reset to 0.
                if (selectedIndex >= listbox.Items.Count)
                {
                    selectedIndex = 0;
                }
                listbox.SelectedIndex = selectedIndex;
            }));
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable) GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Registered with a null default and no change callback; nothing in this code-behind reads
        /// either property.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof (IEnumerable), typeof (SmartPhoneImageView),
                new UIPropertyMetadata(null));


        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof (object), typeof (SmartPhoneImageView),
                new UIPropertyMetadata(null));
    }
}
