/*
 * Animates an indeterminate bar as a fixed-width block that slides left to right and wraps around.
 * A DispatcherTimer ticks about every 16 ms and widens the RightProgressBarGap template part by
 * moveStep, which pushes the block right. Once the gap plus the block reaches the right edge, the
 * LeftProgressBarSlider part grows from the left; when the gap passes the full width it is reset.
 * The size handler recomputes moveStep, load and unload start and stop the timer, and visibility
 * changes pause it or, with IsRestart, restart it.
 */
namespace Ellemex.Duplicate.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Threading;

    /// <summary>
    /// BlockProgressBar
    /// </summary>
    public class BlockProgressBar : ProgressBar
    {
        /// <summary>
        /// Tick interval in milliseconds. Together with duration it fixes how many ticks one
        /// crossing takes: 1200 / 16 = 75.
        /// </summary>
        private static int timerTick = 16;

        private static int duration = 1200;

        private DispatcherTimer moveTimer;

        /// <summary>
        /// Width of the moving block in device-independent pixels. It is also used to decide when
        /// the block starts wrapping.
        /// </summary>
        private int blockWidth = 40;

        /// <summary>
        /// is restart.
        /// </summary>
        private static readonly DependencyProperty IsRestartProperty =
            DependencyProperty.Register(
            "IsRestart",
            typeof(bool),
            typeof(BlockProgressBar),
            new FrameworkPropertyMetadata(false) { BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

        /// <summary>
        /// The movd control.
        /// </summary>
        private Grid movedControl;

        /// <summary>
        /// The left progress bar slider.
        /// </summary>
        private Grid leftProgressBarSlider;

        /// <summary>
        /// The right progress bar slider.
        /// </summary>
        private Grid rightProgressBarSlider;

        /// <summary>
        /// The step of each move.
        /// </summary>
        private double moveStep;

        public BlockProgressBar()
        {
            // Register Loaded.
            Loaded += new RoutedEventHandler(this.Self_Loaded);
            Unloaded += new RoutedEventHandler(this.Self_Unloaded);
            SizeChanged += new SizeChangedEventHandler(this.Self_SizeChanged);
            IsVisibleChanged += new DependencyPropertyChangedEventHandler(this.Self_IsVisibleChanged);
        }

        /// <summary>
        /// 进度条的大小发生变化，则需要重新计算
        /// </summary>
        private void Self_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            double width = e.NewSize.Width;

            // The cast keeps the division in floating point, giving 1200.0 / 16 = 75 ticks. A
            // 300-wide bar therefore moves 4 per tick and crosses in about 1.2 s.
            this.moveStep = width / ((double)duration / timerTick);
        }

        /// <summary>
        /// The self_ loaded.
        /// </summary>
        private void Self_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding leaves exactly one subscription, even when Loaded fires again
            // after Unloaded or the constructor's subscriptions are still in place.
            this.SizeChanged -= new SizeChangedEventHandler(this.Self_SizeChanged);
            this.SizeChanged += new SizeChangedEventHandler(this.Self_SizeChanged);
            this.IsVisibleChanged -= new DependencyPropertyChangedEventHandler(this.Self_IsVisibleChanged);
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(this.Self_IsVisibleChanged);

            this.leftProgressBarSlider = this.GetTemplateChild("LeftProgressBarSlider") as Grid;
            this.rightProgressBarSlider = this.GetTemplateChild("RightProgressBarSlider") as Grid;
            this.movedControl = this.GetTemplateChild("RightProgressBarGap") as Grid;

            // A timer from an earlier load is stopped and dropped, so only one timer drives the
            // animation.
            if (this.moveTimer != null)
            {
                this.moveTimer.Stop();
                this.moveTimer = null;
            }
            // The timer is created disabled and started explicitly below, after the template parts
            // have been reset.
            this.moveTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(timerTick), DispatcherPriority.Background, new EventHandler(this.MoveTimer_Tick), Dispatcher.CurrentDispatcher) { IsEnabled = false };

            // Starting state: the gap and the left slider are empty, and the right slider is one
            // block wide.
            if (this.leftProgressBarSlider != null)
            {
                this.leftProgressBarSlider.Width = 0d;
                this.rightProgressBarSlider.Width = this.blockWidth;
            }

            if (this.movedControl != null)
            {
                this.movedControl.Width = 0d;
            }

            this.moveTimer.Start();
        }

        /// <summary>
        /// Self on unloaded
        /// </summary>
        private void Self_Unloaded(object sender, RoutedEventArgs e)
        {
            this.SizeChanged -= new SizeChangedEventHandler(this.Self_SizeChanged);
            this.IsVisibleChanged -= new DependencyPropertyChangedEventHandler(this.Self_IsVisibleChanged);
            if (this.moveTimer != null)
            {
                this.moveTimer.Stop();
            }
        }

        /// <summary>
        /// Self can visible.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void Self_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Hiding always stops the timer. Showing again restarts it only when IsRestart is
            // true, and Stop followed by Start resets the tick interval.
            if (!(bool)e.NewValue)
            {
                if (this.moveTimer != null)
                {
                    this.moveTimer.Stop();
                }
            }
            else if (this.IsRestart && this.moveTimer != null)
            {
                this.moveTimer.Stop();
                this.moveTimer.Start();
            }
        }

        /// <summary>
        /// The move timer_ tick.
        /// </summary>
        private void MoveTimer_Tick(object sender, EventArgs e)
        {
            // Template parts are looked up again lazily in case the template was not applied when
            // Loaded ran. The tick does nothing until all three parts are found.
            if (this.leftProgressBarSlider == null)
            {
                this.leftProgressBarSlider = this.GetTemplateChild("LeftProgressBarSlider") as Grid;
            }

            if (this.rightProgressBarSlider == null)
            {
                this.rightProgressBarSlider = this.GetTemplateChild("RightProgressBarSlider") as Grid;
            }

            if (this.movedControl == null)
            {
                this.movedControl = this.GetTemplateChild("RightProgressBarGap") as Grid;
            }

            if (this.movedControl != null && this.rightProgressBarSlider != null && this.leftProgressBarSlider != null)
            {
                this.movedControl.Width += this.moveStep;

                // Wrap-around example: width 300, block 40 and left slider 20 give a new gap of
                // -20, clamped to 0, and an emptied left slider.
                if (this.movedControl.Width >= this.ActualWidth)
                {
                    double left = this.leftProgressBarSlider.Width - this.blockWidth;
                    this.movedControl.Width = left > 0 ? left : 0;
                    this.leftProgressBarSlider.Width = 0;
                }

                // Once the gap reaches the width minus the block width, the left slider grows by
                // the same step each tick as the gap.
                if (this.movedControl.Width + this.blockWidth >= this.ActualWidth)
                {
                    this.leftProgressBarSlider.Width = this.leftProgressBarSlider.Width + this.moveStep;
                }
            }
        }

        public bool IsRestart
        {
            get { return (bool)this.GetValue(IsRestartProperty); }
            set { this.SetValue(IsRestartProperty, value); }
        }
    }
}
