/*
 * Dialog for choosing a from/to date range. FromTime and ToTime are dependency properties whose
 * coerce callbacks refuse a value whose date would cross the other bound and keep the current
 * value instead, so FromTime.Date never exceeds ToTime.Date. The constructor sets both before
 * loading the XAML and then binds the view to the dialog itself. OKCommand copies the two pickers'
 * selected dates into the properties, in an order chosen so coercion checks each against its new
 * partner, and then sets DialogResult.
 */
using Ellemex.Duplicate.Views;
using Ellemex.Framework.UXLibrary.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ellemex.Duplicate.Dialogs
{
    /// <summary>
    /// Interaction logic for DateTimeSelectorDialog.xaml
    /// </summary>
    public partial class DateTimeSelectorDialog : ToolWindow
    {
        /// <summary>
        /// Defaults span the widest range, so the first assignment in the constructor is only
        /// checked against an open bound.
        /// </summary>
        public static readonly DependencyProperty FromTimeProperty =
              DependencyProperty.Register("FromTime", typeof(DateTime), typeof(DateTimeSelectorDialog),
              new FrameworkPropertyMetadata(DateTime.MinValue, null,
              new CoerceValueCallback(FromTime_Changed)));

        public static readonly DependencyProperty ToTimeProperty =
              DependencyProperty.Register("ToTime", typeof(DateTime), typeof(DateTimeSelectorDialog),
              new FrameworkPropertyMetadata(DateTime.MaxValue, null,
              new CoerceValueCallback(ToTime_Changed)));

        public static readonly DependencyProperty YesNoButtonVisibilityProperty =
               DependencyProperty.Register("YesNoButtonVisibility", typeof(Visibility), typeof(DateTimeSelectorDialog), new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Example: from 5 March and to 1 March leave FromTime at 5 March and ToTime at
        /// DateTime.MaxValue, because the second assignment is coerced back to the default.
        /// </summary>
        public DateTimeSelectorDialog(DateTime from, DateTime to)
        {
            this.FromTime = from;
            this.ToTime = to;
            this.InitializeComponent();
            this.DataContext = this;

            this.Loaded += DateTimeSelectorDialog_Loaded;
        }

        private void DateTimeSelectorDialog_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void ToButton_SpinValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newV = (DateTime)e.NewValue;
            var oldV = (DateTime)e.OldValue;
            if (newV < this.fromButton.SpinValue && newV >= DateTime.MinValue)
            {
            }
        }

        private void FromButton_SpinValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newV = (DateTime)e.NewValue;
            var oldV = (DateTime)e.OldValue;
            if (newV > this.toButton.SpinValue && newV <= DateTime.MaxValue)
            {
            }
        }

        public DateTime FromTime
        {
            get { return (DateTime)GetValue(FromTimeProperty); }
            set { SetValue(FromTimeProperty, value); }
        }

        /// <summary>
        /// Runs as the coerce callback on every assignment; returning the current value makes a
        /// rejected set a no-op.
        /// </summary>
        private static object FromTime_Changed(DependencyObject d, object baseValue)
        {
            var dialog = d as DateTimeSelectorDialog;
            var time = (DateTime)baseValue;

            // Only dates are compared, so a same-day pair passes whatever the times are, e.g. from
            // 14:00 and to 09:00 on one day.
            if (time.Date <= dialog.ToTime.Date && time.Date >= DateTime.MinValue.Date)
            {
                return baseValue;
            }
            return dialog.FromTime;
        }
        public DateTime ToTime
        {
            get { return (DateTime)GetValue(ToTimeProperty); }
            set { SetValue(ToTimeProperty, value); }
        }

        /// <summary>
        /// Mirror of the FromTime check: a date before FromTime's date keeps the current ToTime.
        /// </summary>
        private static object ToTime_Changed(DependencyObject d, object baseValue)
        {
            var dialog = d as DateTimeSelectorDialog;
            var time = (DateTime)baseValue;

            if (time.Date >= dialog.FromTime.Date && time.Date <= DateTime.MaxValue.Date)
            {
                return baseValue;
            }
            return dialog.ToTime;
        }

        public Visibility YesNoButtonVisibility
        {
            get { return (Visibility)GetValue(YesNoButtonVisibilityProperty); }
            set { SetValue(YesNoButtonVisibilityProperty, value); }
        }
        public ICommand OKCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) => true,
                    ExecuteCallback = (parameter) =>
                    {
                        // The side that moves away from the other is assigned first so a valid pair
                        // is never checked against a stale bound; a pair with from after to
                        // leaves one side unchanged.
                        var newTo = this.ToDateTime.SelectDate;
                        var newFrom = this.FromDateTime.SelectDate;
                        // Example: from 10 to 20 March changed to 1 to 5 March sets From to 1
                        // March first, so 5 March then passes; from 1 to 5 March changed to 10 to
                        // 20 March sets To first for the same reason.
                        if (newTo.Date < this.FromTime.Date)
                        {
                            this.FromTime = newFrom;
                            this.ToTime = newTo;
                        }
                        else
                        {
                            this.ToTime = newTo;
                            this.FromTime = newFrom;
                        }
                        // For a dialog shown with ShowDialog, setting DialogResult also closes it.
                        this.DialogResult = true;
                    }
                };
            }
        }
    }
}
