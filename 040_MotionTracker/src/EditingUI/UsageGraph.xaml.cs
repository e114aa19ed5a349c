/*
 * Plots recent VOS tracker cache usage as a scrolling line over a shaded area. A thread-pool timer
 * queues one sample per tick on the UI dispatcher. Each sample sums CPU, GPU and disk usage
 * against their limits, stores a percentage, updates the text, sets MemUsageHelper.OutOfCache and
 * redraws. Start and Stop both clear the buffer, then run or halt the timer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using SelleVan.Common;
using SelleVan.Editing;
using NEEPro;
using MotionTracker.MTResources;
namespace MotionTracker.EditingUI
{
    public partial class UsageGraph : UserControl
    {
        /// <summary>
        /// Usage percentages, oldest first, capped at MaxPoints by dropping the head.
        /// </summary>
        private readonly List<double> _dataPoints = new List<double>();

        private readonly Polyline _line = new Polyline();
        private readonly Polygon _fill = new Polygon();

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the work is marshalled to
        /// the dispatcher.
        /// </summary>
        private readonly Timer _timer;
        private readonly System.Diagnostics.PerformanceCounter _cpuCounter;

        private double _totalMem = 0.0;
        private readonly Random _rand = new Random();

        public int MaxPoints { get; set; } = 30;
        /// <summary>
        /// Read once, in the constructor, when the timer is built.
        /// </summary>
        public double UpdateInterval { get; set; } = 1000;

        public UsageGraph()
        {
            InitializeComponent();

            _line.StrokeThickness = 1.2;
            _fill.Opacity = 0.4;
            // The fill is added before the line so the line draws on top.
            graphCanvas.Children.Add(_fill);
            graphCanvas.Children.Add(_line);

            _timer = new Timer(UpdateInterval);
            _timer.Elapsed += (Timer_Elapsed);

            // Redraws any stored points on load; with an empty buffer the draw returns at once.
            Loaded += (object sender, RoutedEventArgs e) => DrawGraph();
        }

        /// <summary>
        /// Clears old samples before starting the timer, so a new file starts with an empty graph.
        /// </summary>
        public void Start()
        {
            _dataPoints.Clear();
            _timer.Start();
        }

        public void Stop()
        {
            _dataPoints.Clear();
            // Also empties both shapes, so no stale curve stays visible.
            _line.Points.Clear();
            _fill.Points.Clear();
            _timer.Stop();
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // During shutdown there may be no application, and the tick is then dropped.
            // Background priority keeps sampling behind input and rendering.
            var d = Application.Current?.Dispatcher;
            if (d == null)
                return;

            d.BeginInvoke(DispatcherPriority.Background, new Action(UpdateUsageOnce));
        }


        private void UpdateUsageOnce()
        {
            try
            {
                // The oldest point is dropped before the checks below, so each tick that returns
                // early without a timeline or inference object shrinks the buffer by one.
                if (_dataPoints.Count >= MaxPoints)
                    _dataPoints.RemoveAt(0);

                var timeline = EditingSolution.Manager.CurrentItem?.Movie as Timeline;
                if (timeline?.EngineTimeline == null || timeline.EngineTimeline.IsDisposed)
                    return;

                IVosInfer vosInfer = timeline.EngineTimeline.VosInfer;
                if (vosInfer == null)
                    return;

                TLVOSConfig vosConfig = vosInfer.Config;

                // The total is the three limits summed and divided by 1024, and the text labels it
                // GB. Example: limits of 8192, 4096 and 20480 give 32.
                _totalMem = (vosConfig.cpuLim + vosConfig.gpuLim + vosConfig.diskLim) / 1024.0;
                VosTrackerMemUsage usages = vosInfer.GetMemUsage();

                double used = (usages.disk_usage + usages.gpu_usage + usages.cpu_usage) / 1024.0;
                // A total of zero or less yields 0 percent instead of a division by zero. Example:
                // 8 used of 32 gives 25.
                double percent = _totalMem > 0 ? used / _totalMem * 100 : 0;

                _dataPoints.Add(percent);

                var txt = string.Format("{0} \r\n{1:F1}/{2:F1} GB ({3:0}%)", Strings.GetString("idsCacheSize"), used, _totalMem, percent);
                
                txtPercent.Text = txt;

                // Each limit is truncated, and each usage rounded, to whole 1.125 units. The cache
                // counts as out only when all three usages reach their limits. Example: a gpuLim
                // of 4 gives 3 units, and a GPU usage of 3.4 gives 3.02 + 0.5, truncated to 3, so
                // the GPU part is full.
                double unitCache = 1.125;
                int maxMemCache = (int)(vosConfig.gpuLim / unitCache);
                int usedMemCache = (int)((usages.gpu_usage / unitCache) + 0.5);
                int maxCpuCache = (int)(vosConfig.cpuLim / unitCache);
                int usedCpuCache = (int)((usages.cpu_usage / unitCache) + 0.5);
                int maxDiskCache = (int)(vosConfig.diskLim / unitCache);
                int usedDiskCache = (int)((usages.disk_usage / unitCache) + 0.5);
                MemUsageHelper.OutOfCache = usedMemCache >= maxMemCache && usedCpuCache >= maxCpuCache && usedDiskCache >= maxDiskCache;
                DrawGraph();
            }
            catch (Exception ex)
            {
                // Any failure is traced and that tick skipped; the timer keeps running.
                NVTrace.TraceOutput("UsageGraph.UpdateUsageOnce: {0}", ex.Message);
            }
        }

        private void DrawGraph()
        {
            if (_dataPoints.Count == 0)
                return;

            // Uses the canvas's set Width and Height rather than its laid-out size.
            double w = graphCanvas.Width;
            double h = graphCanvas.Height;

            _line.Points.Clear();
            _fill.Points.Clear();

            int count = _dataPoints.Count;
            // The step makes MaxPoints points span exactly the width. Example: a width of 290 with
            // MaxPoints 30 gives a step of 10, and 29 steps cover 290. The offset shifts the
            // points left only when they would run past the width by more than half a unit.
            double step = w / (MaxPoints - 1);
            double totalWidth = (count - 1) * step;
            double offset = 0;
            if (totalWidth > w + 0.5)
                offset = totalWidth - w;

            double latest = _dataPoints[count - 1];
            Brush brush = Brushes.LimeGreen;
            // The colour follows the latest sample: red at 90 or above, yellow at 70 or above,
            // green below that.
            if (latest >= 90)
                brush = Brushes.Red;
            else if (latest >= 70)
                brush = Brushes.Yellow;

            _line.Stroke = brush;
            _fill.Fill = brush;

            for (int i = 0; i < count; i++)
            {
                double x = i * step - offset;
                // 0 percent maps to the bottom edge at h and 100 percent to the top at 0.
                double y = h - (_dataPoints[i] / 100) * h;
                _line.Points.Add(new Point(x, y));
                _fill.Points.Add(new Point(x, y));
            }
            // Add points to close the shape at the bottom
            _fill.Points.Add(new Point((count - 1) * step - offset, h));
            _fill.Points.Add(new Point(0, h));
        }
    }
}
