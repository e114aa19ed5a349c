/*
 * Provides a user control that shows and edits a start/end date-time range. Its ShowDialog command
 * opens a modal DateTimeSelectorDialog seeded with the current StartTime and EndTime. When the
 * dialog is accepted, the command copies the dialog's range back into the two dependency
 * properties, marks IsChanged if either bound moved, and raises DateTime_Changed with a
 * SelectDateTimeRange. Reset returns both bounds to default(DateTime).
 */
using Ellemex.Duplicate.Dialogs;
using Ellemex.Duplicate.Helper;
using Ellemex.Duplicate.Views;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// Interaction logic for DateTimeSelector.xaml
    /// </summary>
    public partial class DateTimeSelector : UserControl
    {
        public static readonly DependencyProperty StartTimeProperty =
DependencyProperty.Register("StartTime", typeof(DateTime), typeof(DateTimeSelector), new PropertyMetadata(default(DateTime)));

        public static readonly DependencyProperty EndTimeProperty =
    DependencyProperty.Register("EndTime", typeof(DateTime), typeof(DateTimeSelector), new PropertyMetadata(default(DateTime)));


        /// <summary>
        /// Holds the most recently opened dialog, so its FromTime, ToTime and DialogResult can be
        /// read after the modal call returns.
        /// </summary>
        DateTimeSelectorDialog dTSDialog;

        public DateTimeSelector()
        {
            InitializeComponent();
            // Making the control its own data context lets bindings in its markup resolve directly
            // against StartTime, EndTime and ShowDialog.
            this.DataContext = this;
        }

        /// <summary>
        /// Raised only after an accepted dialog; the args are a SelectDateTimeRange carrying the
        /// new bounds.
        /// </summary>
        public event EventHandler DateTime_Changed;

        public ICommand ShowDialog
        {
            get
            {
                // A new command object is built on every read; it can always execute.
                return new GenericCommand()
                {
                    CanExecuteCallback = new Func<object, bool>((a) => { return true; }),
                    ExecuteCallback = new Action<object>((parameter) =>
                    {
                        App.LiveGuide.Select(2, 1, 6, 0, 1, 0, "", "");


                        dTSDialog = new DateTimeSelectorDialog(StartTime, EndTime)
                        {
                            Owner = Ellemex.Duplicate.Helper.ApplicationExtensions.FindActiveWindow(Application.Current)
                        };

                        dTSDialog.ShowDialog();

                        // The calendar toggle is unchecked whether the dialog was accepted or
                        // cancelled.
                        CalendarButton.IsChecked = false;


                        // Only a true result applies the new range; a cancelled dialog leaves
                        // StartTime, EndTime and IsChanged untouched.
                        if (dTSDialog.DialogResult.Value)
                        {
                            // IsChanged is only ever set to true here, so once any accepted edit
                            // differs it stays true, even across Reset.
                            if(StartTime != dTSDialog.FromTime || EndTime != dTSDialog.ToTime)
                            {
                                IsChanged = true;
                            }

                            StartTime = dTSDialog.FromTime;
                            EndTime = dTSDialog.ToTime;


                            // The event fires on every accepted dialog, even when the range is
                            // unchanged.
                            this.DateTime_Changed?.Invoke(this, new SelectDateTimeRange()
                            {
                                Start = dTSDialog.FromTime,
                                End = dTSDialog.ToTime
                            });
                        }
                    })
                };
            }
        }

        public DateTime StartTime
        {
            get { return (DateTime)GetValue(StartTimeProperty); }
            set { SetValue(StartTimeProperty, value); }
        }

        public DateTime EndTime
        {
            get { return (DateTime)GetValue(EndTimeProperty); }
            set { SetValue(EndTimeProperty, value); }
        }

        public bool IsChanged { get; set; }

        public void Reset()
        {
            this.StartTime = default(DateTime);
            this.EndTime = default(DateTime);
        }
    }
}
