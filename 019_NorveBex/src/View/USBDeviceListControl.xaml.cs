/*
 * Code-behind for the device list. It scales fonts, button, status and progress sizes together and
 * keeps a status column wide enough for a row's notext text block and progressgrid grid. Sizes
 * start from fixed defaults, shifted by the saved zoom factor when auto-save is on, then move one
 * step per ZoomChanged event from the view model. SetStatusColumnWidth runs again on control
 * resize, on item container generation and when a row's progress grid resizes. Loaded makes the
 * event subscriptions and Unloaded removes them. A More button consumes a license limitation.
 */
using NorveBex.EllemexLicenseWrapper;
using NorveBex.Util;
using NorveBex.ViewModel;
using System;
using System.Collections.Specialized;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Collections.Concurrent;

namespace NorveBex.View
{
    /// <summary>
    /// USBDeviceListControl.xaml
    /// </summary>
    public partial class USBDeviceListControl : UserControl
    {
        /// <summary>
        /// These are dependency properties, so changing them raises property-change notifications
        /// that bindings can follow. Their metadata defaults equal the default fields below.
        /// </summary>
        public static readonly DependencyProperty DeviceExtraLargeFontSizeProperty =
         DependencyProperty.Register("DeviceExtraLargeFontSize", typeof(double), typeof(USBDeviceListControl), new PropertyMetadata(20.0));

        public static readonly DependencyProperty DeviceSmallFontSizeProperty =
         DependencyProperty.Register("DeviceSmallFontSize", typeof(double), typeof(USBDeviceListControl), new PropertyMetadata(12.0));


        public static readonly DependencyProperty DeviceNormalFontSizeProperty =
         DependencyProperty.Register("DeviceNormalFontSize", typeof(double), typeof(USBDeviceListControl), new PropertyMetadata(14.0));


        public static readonly DependencyProperty ButtonHeightProperty =
                DependencyProperty.Register("ButtonHeight", typeof(double), typeof(USBDeviceListControl), new PropertyMetadata(26.0));

        public static readonly DependencyProperty StatusWidthProperty =
              DependencyProperty.Register("StatusWidth", typeof(double), typeof(USBDeviceListControl), new PropertyMetadata(15.0));


        public static readonly DependencyProperty ProgressHeightProperty =
              DependencyProperty.Register("ProgressHeight", typeof(double), typeof(USBDeviceListControl), new PropertyMetadata(20.0));

        /// <summary>
        /// Base values that the saved zoom factor and the reset branch build on. They repeat the
        /// property metadata defaults and must stay equal to them.
        /// </summary>
        double defaultDeviceExtraLargeFontSize = 20.0;
        double defaultDeviceSmallFontSize = 12.0;
        double defaultDeviceNormalFontSize = 14.0;
        double defaultButtonHeight = 26;
        double defaultStatusWidth = 15;
        double defaultProgressHeight = 20;
        public USBDeviceListControl()
        {
            InitializeComponent();
            if (Properties.Settings.Default.IsAutoSaveSettingOn)
            {
                // The cast truncates toward zero. A zoomFactor of 1.5 gives factor 5, so the fonts
                // become 25, 17 and 19, ButtonHeight 37, StatusWidth 20 and ProgressHeight 26.
                var factor = (int)((Properties.Settings.Default.zoomFactor - 1) / 0.1);
                DeviceExtraLargeFontSize = defaultDeviceExtraLargeFontSize + factor;
                DeviceSmallFontSize = defaultDeviceSmallFontSize + factor;
                DeviceNormalFontSize = defaultDeviceNormalFontSize + factor;
                ButtonHeight = defaultButtonHeight + 2.2 * factor;
                StatusWidth = defaultStatusWidth + factor;
                ProgressHeight = defaultProgressHeight + 1.2 * factor;
                SetStatusColumnWidth();
            }
            this.Loaded += USBDeviceListControl_Loaded;
            this.Unloaded += USBDeviceListControl_Unloaded;
        }
       
        /// <summary>
        /// Read from DataContext on each access, so it is null whenever the DataContext is not a
        /// USBListViewModel.
        /// </summary>
        private USBListViewModel viewModel
        {
            get
            {
                return this.DataContext as USBListViewModel;
            }
        }
        /// <summary>
        /// Each zoom step changes every font and StatusWidth by 1, ButtonHeight by 2.2 and
        /// ProgressHeight by 1.2, the same ratios as the saved-factor formula. DeviceSmallFontSize
        /// sets the limits: zooming out stops at 4 and zooming in stops at 40. A refused step
        /// returns without recomputing the column.
        /// </summary>
        private void ViewModel_ZoomChanged(object sender, ZoomEventEventArgs e)
        {
            if (e.CommandType == ZoomCommandType.zoomOut)
            {
                if (DeviceSmallFontSize > 4)
                {
                    DeviceExtraLargeFontSize--;
                    DeviceSmallFontSize--;
                    DeviceNormalFontSize--;
                    ButtonHeight -= 2.2;
                    StatusWidth--;
                    ProgressHeight -= 1.2;
                }
                else
                {
                    return;
                }
            }
            else if (e.CommandType == ZoomCommandType.zoomIn)
            {
                if (DeviceSmallFontSize < 40)
                {
                    DeviceExtraLargeFontSize++;
                    DeviceSmallFontSize++;
                    DeviceNormalFontSize++;
                    ButtonHeight += 2.2;
                    StatusWidth++;
                    ProgressHeight += 1.2;
                }
                else
                {
                    return;
                }
            }
            else
            {
                // Any other command type resets to the defaults plus the saved factor, or to the
                // plain defaults when auto-save is off. Unlike the constructor, this factor is not
                // truncated, and this branch returns without calling SetStatusColumnWidth.
                var factor = 0.0;
                if (Properties.Settings.Default.IsAutoSaveSettingOn)
                {
                    factor = (Properties.Settings.Default.zoomFactor - 1) / 0.1;
                }
                DeviceExtraLargeFontSize = defaultDeviceExtraLargeFontSize + factor;
                DeviceSmallFontSize = defaultDeviceSmallFontSize + factor;
                DeviceNormalFontSize = defaultDeviceNormalFontSize + factor;
                ButtonHeight = defaultButtonHeight + 2.2 * factor;
                StatusWidth = defaultStatusWidth + factor;
                ProgressHeight = defaultProgressHeight + 1.2 * factor;
                return;
            }
            SetStatusColumnWidth();
        }
        public double DeviceExtraLargeFontSize
        {
            get { return (double)GetValue(DeviceExtraLargeFontSizeProperty); }
            set { SetValue(DeviceExtraLargeFontSizeProperty, value); }
        }
        public double DeviceSmallFontSize
        {
            get { return (double)GetValue(DeviceSmallFontSizeProperty); }
            set { SetValue(DeviceSmallFontSizeProperty, value); }
        }
        public double DeviceNormalFontSize
        {
            get { return (double)GetValue(DeviceNormalFontSizeProperty); }
            set { SetValue(DeviceNormalFontSizeProperty, value); }
        }
        public double ButtonHeight
        {
            get { return (double)GetValue(ButtonHeightProperty); }
            set { SetValue(ButtonHeightProperty, value); }
        }
        public double StatusWidth
        {
            get { return (double)GetValue(StatusWidthProperty); }
            set { SetValue(StatusWidthProperty, value); }
        }
        public double ProgressHeight
        {
            get { return (double)GetValue(ProgressHeightProperty); }
            set { SetValue(ProgressHeightProperty, value); }
        }

        void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            // Fills in the column width only while it is still unset (NaN or not positive). Once
            // it is set, the SizeChanged handlers keep it current.
            if (double.IsNaN(noColumn.Width) || noColumn.Width <= 0)
            {
                SetStatusColumnWidth();
            }
        }

        void USBDeviceListControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetStatusColumnWidth();
        }

        /// <summary>
        /// Uses the first realized row whose template contains a notext text block. The column
        /// becomes that text's width plus its progressgrid's width plus 30, e.g. 40 + 120 + 30 =
        /// 190. Rows without a container or content presenter are skipped. If the width is not
        /// positive, the loop stops without adding the 30.
        /// </summary>
        private void SetStatusColumnWidth()
        {
            foreach (var item in DeviceList.Items)
            {
                var listItem = DeviceList.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;
                if (listItem != null)
                {
                    ContentPresenter myContentPresenter = FindVisualChild<ContentPresenter>(listItem);
                    if (myContentPresenter == null) continue;
                    // Finding textBlock from the DataTemplate that is set on that ContentPresenter
                    DataTemplate myDataTemplate = myContentPresenter.ContentTemplate;

                    var progressText = myDataTemplate.FindName("notext", myContentPresenter) as TextBlock;
                    if (progressText != null)
                    {
                        var progressTextWidth = progressText.ActualWidth;
                        var grid = myDataTemplate.FindName("progressgrid", myContentPresenter) as Grid;
                        if (grid != null)
                        {
                            // Removing the handler before adding it leaves one subscription per
                            // grid, however often this method runs.
                            grid.SizeChanged -= Progressgrid_SizeChanged;
                            grid.SizeChanged += Progressgrid_SizeChanged;
                            noColumn.Width = progressTextWidth + grid.ActualWidth;
                        }
                        if (!(noColumn.Width > 0)) break;
                        noColumn.Width += 30;
                        return;
                    }
                }
            }

        }

        void Progressgrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetStatusColumnWidth();
        }

        /// <summary>
        /// Depth-first search that returns the first descendant of the requested type in
        /// visual-tree order, or null if there is none. obj itself is never tested.
        /// </summary>
        childItem FindVisualChild<childItem>(DependencyObject obj)
             where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);

                if (child != null && child is childItem)
                    return (childItem)child;

                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);

                    if (childOfChild != null)
                        return childOfChild;
                }
            }

            return null;
        }

        private void USBDeviceListControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Each subscription made here is undone in Unloaded, so a control that is unloaded and
            // loaded again does not get each event twice.
            var notifyCollection = this.DeviceList.Items.SourceCollection as INotifyCollectionChanged;
            if (notifyCollection != null)
            {
                notifyCollection.CollectionChanged += I_CollectionChanged;
            }
            // The view model is read from DataContext at this moment. ZoomChanged is not hooked if
            // the DataContext is not yet a USBListViewModel.
            if (viewModel != null)
            {
                viewModel.ZoomChanged += ViewModel_ZoomChanged;
            }
            this.SizeChanged += USBDeviceListControl_SizeChanged;
            this.DeviceList.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
        }

        private void USBDeviceListControl_Unloaded(object sender, RoutedEventArgs e)
        {
            var notifyCollection = this.DeviceList.Items.SourceCollection as INotifyCollectionChanged;
            if (notifyCollection != null)
            {
                notifyCollection.CollectionChanged -= I_CollectionChanged;
            }
            if (viewModel != null)
            {
                viewModel.ZoomChanged -= ViewModel_ZoomChanged;
            }
            this.SizeChanged -= USBDeviceListControl_SizeChanged;
            this.DeviceList.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
        }

        void I_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // On an add, the last item becomes current and is scrolled into view, which shows the
            // new device when items are appended at the end. Removals and resets do not scroll.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                this.DeviceList.Items.MoveCurrentToLast();
                this.DeviceList.ScrollIntoView(DeviceList.Items.CurrentItem);
            }
        }

        private void More_Click(object sender, RoutedEventArgs e)
        {
            // The session is disposed when the handler ends. The limitation is consumed inside the
            // delegate passed to Monitor on the session returned by PrepareOnRetry.
            using (var advertisingSession = AdvertisingSessionWrapper.Create())
            {
                advertisingSession.PrepareOnRetry(null).Monitor(() =>
                {
                    // consume license.
                    EllemexLicenseManager.Instance.GetLimitation(Ellemex.License.LicenseLimitationId.LicenseLim_USBC_multi_usb, Ellemex.License.GetLimitation_Flag.Consume);
                });
            }
        }

    }
}
