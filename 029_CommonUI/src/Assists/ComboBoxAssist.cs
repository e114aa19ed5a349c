/*
 * Attaches header-related state to WPF ComboBoxes: an SVG or bitmap header icon, header text, a
 * drop-down minimum width, and an optional tooltip that shows the selected text when it does not
 * fit. A change to either icon source sets the read-only HasHeaderIcon flag at once. It then
 * pushes the sources and visibility into named template parts, either through the dispatcher after
 * load or from a one-shot Loaded handler, and a class-wide Loaded handler repeats this for every
 * ComboBox that has an icon. The trim tooltip hooks Loaded, SizeChanged and SelectionChanged,
 * defers a text-width measurement, and writes ToolTip only while the current tooltip is the one it
 * last wrote.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using SharpVectors.Converters;

namespace CommonUI.Assists
{
    /// <summary>
    /// ComboBox 附加属性助手：表头图标（SVG/位图）、宽度控制/提示、图标加载等。
    /// </summary>
    public static class ComboBoxAssist
    {
        // Header icon / trim (named parts avoid <see cref="VisualTreeHelper"/> when template is not applied yet)
        private const string HeaderIconHostPartName = "HeaderIconHost";
        private const string HeaderSvgIconPartName = "HeaderSvgIcon";
        private const string HeaderBitmapIconPartName = "HeaderBitmapIcon";

        // SVG 图标附加属性（存储 Uri）
        public static readonly DependencyProperty IconSourceProperty =
            DependencyProperty.RegisterAttached(
                "IconSource",
                typeof(Uri),
                typeof(ComboBoxAssist),
                new PropertyMetadata(null));

        // 表头图标（SVG）
        public static readonly DependencyProperty HeaderSvgIconSourceProperty =
            DependencyProperty.RegisterAttached(
                "HeaderSvgIconSource",
                typeof(Uri),
                typeof(ComboBoxAssist),
                new PropertyMetadata(null, OnHeaderIconSourceChanged));

        // 表头位图图标（PNG/JPG）
        public static readonly DependencyProperty HeaderBitmapIconSourceProperty =
            DependencyProperty.RegisterAttached(
                "HeaderBitmapIconSource",
                typeof(ImageSource),
                typeof(ComboBoxAssist),
                new PropertyMetadata(null, OnHeaderIconSourceChanged));

        /// <summary>
        /// Written only through this key, by OnHeaderIconSourceChanged and
        /// RefreshHeaderChromeVisuals, so templates and callers can read HasHeaderIcon but cannot
        /// set it.
        /// </summary>
        private static readonly DependencyPropertyKey HasHeaderIconPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly(
                "HasHeaderIcon",
                typeof(bool),
                typeof(ComboBoxAssist),
                new PropertyMetadata(false));

        public static readonly DependencyProperty HasHeaderIconProperty =
            HasHeaderIconPropertyKey.DependencyProperty;

        /// <summary>
        /// The static constructor runs the first time the class is used, for example when XAML
        /// reads one of these property fields. From then on OnComboBoxLoaded sees the Loaded event
        /// of every ComboBox loaded, including events another handler already marked handled.
        /// </summary>
        static ComboBoxAssist()
        {
            EventManager.RegisterClassHandler(
                typeof(ComboBox),
                FrameworkElement.LoadedEvent,
                new RoutedEventHandler(OnComboBoxLoaded),
                true);
        }

        public static Uri GetIconSource(DependencyObject element)
        {
            return (Uri)element.GetValue(IconSourceProperty);
        }

        public static void SetIconSource(DependencyObject element, Uri value)
        {
            element.SetValue(IconSourceProperty, value);
        }

        public static Uri GetHeaderSvgIconSource(DependencyObject element)
        {
            return (Uri)element.GetValue(HeaderSvgIconSourceProperty);
        }

        public static void SetHeaderSvgIconSource(DependencyObject element, Uri value)
        {
            element.SetValue(HeaderSvgIconSourceProperty, value);
        }

        public static ImageSource GetHeaderBitmapIconSource(DependencyObject element)
        {
            return (ImageSource)element.GetValue(HeaderBitmapIconSourceProperty);
        }

        public static void SetHeaderBitmapIconSource(DependencyObject element, ImageSource value)
        {
            element.SetValue(HeaderBitmapIconSourceProperty, value);
        }

        /// <summary>
        /// HeaderText, DropDownMinWidth and IconSource have no change callbacks; this class only
        /// stores them and never reads them.
        /// </summary>
        public static readonly DependencyProperty HeaderTextProperty =
            DependencyProperty.RegisterAttached(
                "HeaderText",
                typeof(string),
                typeof(ComboBoxAssist),
                new PropertyMetadata(null));

        public static readonly DependencyProperty DropDownMinWidthProperty =
            DependencyProperty.RegisterAttached(
                "DropDownMinWidth",
                typeof(double),
                typeof(ComboBoxAssist),
                new PropertyMetadata(0d));

        public static string GetHeaderText(DependencyObject element)
        {
            return (string)element.GetValue(HeaderTextProperty);
        }

        public static void SetHeaderText(DependencyObject element, string value)
        {
            element.SetValue(HeaderTextProperty, value);
        }

        public static bool GetHasHeaderIcon(DependencyObject element)
        {
            return (bool)element.GetValue(HasHeaderIconProperty);
        }

        public static double GetDropDownMinWidth(DependencyObject element)
        {
            return (double)element.GetValue(DropDownMinWidthProperty);
        }

        public static void SetDropDownMinWidth(DependencyObject element, double value)
        {
            element.SetValue(DropDownMinWidthProperty, value);
        }

        /// <summary>
        /// 在主题替换后强制重绘 ComboBox 模板内的表头图标（位图 / SVG）。
        /// </summary>
        public static void RefreshHeaderChromeVisuals(ComboBox combo)
        {
            if (combo == null)
            {
                return;
            }

            // ApplyTemplate builds the template's visual tree if it is not built yet, so FindName
            // can return the parts even before the first layout pass.
            combo.ApplyTemplate();
            var hostIcon = combo.Template?.FindName(HeaderIconHostPartName, combo) as FrameworkElement;
            var svgIcon = combo.Template?.FindName(HeaderSvgIconPartName, combo) as SvgViewbox;
            var headerIcon = combo.Template?.FindName(HeaderBitmapIconPartName, combo) as Image;

            // A template with none of the three parts leaves the control untouched, HasHeaderIcon
            // included; the change callback has already set that flag.
            if (hostIcon == null && svgIcon == null && headerIcon == null)
            {
                return;
            }

            Uri svgIconSource = GetHeaderSvgIconSource(combo);
            ImageSource bitmapSource = GetHeaderBitmapIconSource(combo);
            // Example: an SVG Uri with no bitmap gives true, so the host is shown, the SvgViewbox
            // gets the Uri and is shown, and the Image gets null and is collapsed; with both
            // sources set, both icons are made visible.
            bool hasHeaderIcon = svgIconSource != null || bitmapSource != null;
            combo.SetValue(HasHeaderIconPropertyKey, hasHeaderIcon);

            if (hostIcon != null)
            {
                hostIcon.Visibility = hasHeaderIcon ? Visibility.Visible : Visibility.Collapsed;
            }

            if (svgIcon != null)
            {
                svgIcon.Source = svgIconSource;
                svgIcon.Visibility = svgIconSource != null ? Visibility.Visible : Visibility.Collapsed;
            }

            if (headerIcon != null)
            {
                headerIcon.Source = bitmapSource;
                headerIcon.Visibility = bitmapSource != null ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private static void OnHeaderIconSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ComboBox combo))
            {
                return;
            }

            // The flag is updated synchronously so triggers on HasHeaderIcon react right away,
            // while the updates to the template parts are deferred.
            bool hasHeaderIcon = GetHeaderSvgIconSource(combo) != null || GetHeaderBitmapIconSource(combo) != null;
            combo.SetValue(HasHeaderIconPropertyKey, hasHeaderIcon);
            ScheduleHeaderChromeRefresh(combo);
        }

        private static void OnComboBoxLoaded(object sender, RoutedEventArgs e)
        {
            if (!(sender is ComboBox combo))
            {
                return;
            }

            // ComboBoxes with neither icon source are skipped, so ones without an icon never get
            // ApplyTemplate or part lookups from this handler.
            if (GetHeaderSvgIconSource(combo) != null || GetHeaderBitmapIconSource(combo) != null)
            {
                RefreshHeaderChromeVisuals(combo);
            }
        }

        private static void ScheduleHeaderChromeRefresh(ComboBox combo)
        {
            // A loaded control queues the refresh at Loaded priority, so it runs after
            // higher-priority work already queued, such as data binding and rendering; each source
            // change queues its own refresh.
            if (combo.IsLoaded)
            {
                combo.Dispatcher.BeginInvoke(
                    new Action(() => RefreshHeaderChromeVisuals(combo)),
                    System.Windows.Threading.DispatcherPriority.Loaded);
                return;
            }

            // Before load, removing and then adding keeps exactly one subscription even if both
            // icon sources change first; the class-level Loaded handler also refreshes such a
            // control, so the same work may run twice.
            combo.Loaded -= OnComboBoxLoadedForHeaderRefresh;
            combo.Loaded += OnComboBoxLoadedForHeaderRefresh;
        }

        private static void OnComboBoxLoadedForHeaderRefresh(object sender, RoutedEventArgs e)
        {
            var combo = (ComboBox)sender;
            // Unsubscribes itself first so it runs once per scheduling.
            combo.Loaded -= OnComboBoxLoadedForHeaderRefresh;
            RefreshHeaderChromeVisuals(combo);
        }

        // ========== 表头文本过宽被截断时显示 ToolTip（使用当前选中项文本）。==========

        public static bool GetEnableHeaderTrimToolTip(DependencyObject element)
        {
            return (bool)element.GetValue(EnableHeaderTrimToolTipProperty);
        }

        public static void SetEnableHeaderTrimToolTip(DependencyObject element, bool value)
        {
            element.SetValue(EnableHeaderTrimToolTipProperty, value);
        }

        public static readonly DependencyProperty EnableHeaderTrimToolTipProperty =
            DependencyProperty.RegisterAttached(
                "EnableHeaderTrimToolTip",
                typeof(bool),
                typeof(ComboBoxAssist),
                new PropertyMetadata(false, OnEnableHeaderTrimToolTipChanged));

        // Avoid overwriting user/application ToolTip; the tip applied by trimming is remembered on a read-only attached key.
        private static readonly DependencyPropertyKey AppliedTrimToolTipPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly(
                "AppliedTrimToolTip",
                typeof(object),
                typeof(ComboBoxAssist),
                new PropertyMetadata(null));

        /// <summary>
        /// Template part whose ActualWidth is taken as the available header width and whose visual
        /// tree is searched for the header TextBlock.
        /// </summary>
        private const string HeaderContentSitePartName = "ContentSite";

        /// <summary>
        /// Measured text must exceed the site width by more than this many device-independent
        /// units: with a 120-wide site, text 120.8 wide shows no tooltip and text 121.5 wide does.
        /// </summary>
        private const double HeaderTrimWidthTolerance = 1d;

        private static void OnEnableHeaderTrimToolTipChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ComboBox combo))
            {
                return;
            }

            // Enabling hooks three events; a control that is already loaded will not raise Loaded
            // again, so an update is queued directly.
            if ((bool)e.NewValue)
            {
                combo.Loaded += OnHeaderTrimLayoutChanged;
                combo.SizeChanged += OnHeaderTrimLayoutChanged;
                combo.SelectionChanged += OnHeaderTrimSelectionChanged;
                if (combo.IsLoaded)
                {
                    ScheduleHeaderTrimUpdate(combo);
                }
            }
            else
            {
                combo.Loaded -= OnHeaderTrimLayoutChanged;
                combo.SizeChanged -= OnHeaderTrimLayoutChanged;
                combo.SelectionChanged -= OnHeaderTrimSelectionChanged;
                // Disabling removes the tooltip only while it is still the value this class
                // applied, so a tooltip the application set since then is kept.
                if (object.Equals(combo.ToolTip, combo.GetValue(AppliedTrimToolTipPropertyKey.DependencyProperty)))
                {
                    combo.ToolTip = null;
                }

                combo.ClearValue(AppliedTrimToolTipPropertyKey);
            }
        }

        private static void OnHeaderTrimLayoutChanged(object sender, RoutedEventArgs e)
        {
            ScheduleHeaderTrimUpdate(sender as ComboBox);
        }

        private static void OnHeaderTrimSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ScheduleHeaderTrimUpdate(sender as ComboBox);
        }

        /// <summary>Defer so the header <see cref="System.Windows.Controls.ContentPresenter"/> can normally get <c>ActualWidth</c>.</summary>
        private static void ScheduleHeaderTrimUpdate(ComboBox combo)
        {
            if (combo == null)
            {
                return;
            }

            // Every event queues a separate update; because the update rechecks
            // EnableHeaderTrimToolTip, updates still queued after the feature is turned off do
            // nothing.
            combo.Dispatcher.BeginInvoke(
                new Action(() => UpdateHeaderTrimToolTip(combo)),
                System.Windows.Threading.DispatcherPriority.Loaded);
        }

        private static void UpdateHeaderTrimToolTip(ComboBox combo)
        {
            if (combo == null || !GetEnableHeaderTrimToolTip(combo))
            {
                return;
            }

            // No ApplyTemplate here: without a built template or a ContentSite part the update
            // stops and the tooltip keeps its current value.
            var site = combo.Template != null
                ? combo.Template.FindName(HeaderContentSitePartName, combo) as FrameworkElement
                : null;
            if (site == null)
            {
                return;
            }

            TextBlock block = FindHeaderTextBlock(site);

            // The TextBlock's text is preferred because it is what the header renders; otherwise
            // SelectionBoxItem.ToString() is used, and a null SelectionBoxItem gives null.
            string text = block != null && !string.IsNullOrEmpty(block.Text)
                ? block.Text
                : combo.SelectionBoxItem == null ? null : combo.SelectionBoxItem.ToString();

            // A missing or empty text, such as no selection, clears a tooltip this class applied.
            if (string.IsNullOrEmpty(text))
            {
                ApplyTrimToolTip(combo, null);
                return;
            }

            double boxWidth = site.ActualWidth;
            // A zero, negative or NaN width, as for a collapsed or not yet arranged site, leaves
            // the tooltip as it is until a later size or selection change queues another check.
            if (boxWidth <= 0 || double.IsNaN(boxWidth))
            {
                return;
            }

            Typeface typeface;
            double emSize;
            // The font comes from the TextBlock when one was found, so the measurement matches the
            // rendered run; otherwise the ComboBox font is used.
            if (block != null)
            {
                typeface = new Typeface(
                    block.FontFamily,
                    block.FontStyle,
                    block.FontWeight,
                    block.FontStretch);
                emSize = block.FontSize;
            }
            else
            {
                typeface = new Typeface(
                    combo.FontFamily,
                    combo.FontStyle,
                    combo.FontWeight,
                    combo.FontStretch);
                emSize = combo.FontSize;
            }

            // With no MaxTextWidth set, FormattedText lays the text out on one line, so Width is
            // the full unwrapped width; the brush plays no part in the measurement.
            var formatted = new FormattedText(
                text,
                System.Globalization.CultureInfo.CurrentUICulture,
                combo.FlowDirection,
                typeface,
                emSize,
                Brushes.Black);

            // The tooltip content is the full text string itself, or null when the text fits.
            object desired = formatted.Width > boxWidth + HeaderTrimWidthTolerance ? text : null;
            ApplyTrimToolTip(combo, desired);
        }

        private static void ApplyTrimToolTip(ComboBox combo, object desired)
        {
            // Ownership rule: ToolTip is written only while it still equals the value last applied
            // here. Example: both start null, so a too-wide "Alpha Beta" becomes the tooltip and
            // is recorded; if the application later sets ToolTip to "Help", the values differ and
            // this method never touches it again.
            object applied = combo.GetValue(AppliedTrimToolTipPropertyKey.DependencyProperty);
            if (!object.Equals(combo.ToolTip, applied))
            {
                return;
            }

            combo.ToolTip = desired;
            // Recording the written value keeps the two equal, which is what allows the next
            // update to write again.
            combo.SetValue(AppliedTrimToolTipPropertyKey, desired);
        }

        private static TextBlock FindHeaderTextBlock(DependencyObject root)
        {
            if (root == null)
                return null;

            // Depth-first in child order: each child is tested itself before its subtree is
            // searched, so the first TextBlock met is returned; only the visual tree is walked, so
            // a site with no generated children gives null.
            int count = VisualTreeHelper.GetChildrenCount(root);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(root, i);
                if (child is TextBlock tb)
                {
                    return tb;
                }

                TextBlock nested = FindHeaderTextBlock(child);
                if (nested != null)
                {
                    return nested;
                }
            }

            return null;
        }
    }
}
