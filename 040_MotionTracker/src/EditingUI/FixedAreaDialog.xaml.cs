using System.Globalization;
using System.Windows;
using CommonUI.Controls;
using MotionTracker.EditingView;
using SelleVan.Common;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Asks for a fixed area: its shape (rectangle or ellipse) and the stretch of the timeline it
    /// covers, from StartTime to EndTime (timeline units; the whole timeline at first). OK closes
    /// with a true result when the stretch is valid (0 &lt;= start &lt; end); Cancel with false.
    /// </summary>
    public partial class FixedAreaDialog : ShellDialogWindow
    {
        public FixedAreaDialog()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
            long duration = 0;
            if (EditingViewSolution.EditViewModel != null && EditingViewSolution.EditViewModel.CurrentTimeline != null)
            {
                duration = EditingViewSolution.EditViewModel.CurrentTimeline.Duration;
            }
            StartTimeBox.Text = "0";
            EndTimeBox.Text = duration.ToString(CultureInfo.InvariantCulture);
        }

        public TrackerShape CurrentTrackerShape { get; private set; }

        public long StartTime { get; private set; }

        public long EndTime { get; private set; }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            long start, end;
            if (!long.TryParse(StartTimeBox.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out start)
                || !long.TryParse(EndTimeBox.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out end)
                || start < 0 || end <= start)
            {
                return;
            }
            CurrentTrackerShape = EllipseRadio.IsChecked == true ? TrackerShape.Ellipse : TrackerShape.Rectangle;
            StartTime = start;
            EndTime = end;
            DialogResult = true;
            Close();
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
