/*
 * Hosts the segment editing page as a WPF user control bound to the segment edit view model, whose
 * timeline, preview and tracking state its properties pass through. Segment lists are preloaded
 * before the UI is built. While loaded, it listens for page switches and calls ExitUI when the
 * user leaves this page. It also drops focus from a focused text box on clicks outside it, and
 * ends cutting on right-click.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SelleVan.Common;
using SelleVan.Editing;
using EditSolution = SelleVan.Editing.EditingSolution;
using EditViewSolution = MotionTracker.EditingView.EditingViewSolution;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Segment.xaml 的交互逻辑
    /// </summary>
    public partial class Segment : UserControl, IEditContainer
    {
        public Segment()
        {
            //预先加载编辑结果列表，切割结果列表，播放结果列表，防止滚动多级列表异步加载
            EditSolution.SegmentManager.Loader.PreLoad();
            InitializeComponent();
            this.DataContext = EditViewSolution.SegmentManager.EditViewModel;
        }

        #region IEditContainer Members

        public PageId PageId
        {
            get { return MotionTracker.PageId.SegmentPage; }
        }

        public object CurrentTimeline
        {
            get { return EditViewSolution.SegmentManager.EditViewModel.CurrentTimeline; }
        }

        public object CurrentPreview
        {
            get { return EditViewSolution.SegmentManager.EditViewModel.PreviewViewModel; }
        }

        #endregion

        public bool IsTracking
        {
            get
            {
                return EditViewSolution.SegmentManager.EditViewModel.IsTracking;
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);

            // Only a focused TextBox triggers any focus change; clicks while other elements hold
            // focus pass through untouched.
            TextBox txtBox = Keyboard.FocusedElement as TextBox;
            if (txtBox != null)
            {
                // The position is relative to the text box, so a click at (-5, 10) lies left of it
                // and counts as outside; edges are inclusive.
                var point = e.GetPosition(txtBox);
                // 检查鼠标是否在 TextBox 的文本框区域内
                if (point.X >= 0 && point.X <= txtBox.ActualWidth &&
                    point.Y >= 0 && point.Y <= txtBox.ActualHeight)
                {
                    return; // 鼠标在 TextBox 上点击，不处理焦点
                }
                // 鼠标在 TextBox 外点击，将焦点设置到父元素
                FocusManager.SetFocusedElement(e.Source as DependencyObject, e.OriginalSource as IInputElement);
                Keyboard.Focus(e.Source as IInputElement);
                // 清除 TextBox 的焦点
                Keyboard.ClearFocus();
            }
        }

        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Pairing this with the unsubscribe in Unloaded keeps OnSwitchPage registered only
            // while the control is loaded.
            AppSolution.GetEvent<NotifySwitchPageEvent>().Subscribe(OnSwitchPage);
        }

        private void UserControl_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            AppSolution.GetEvent<NotifySwitchPageEvent>().Unsubscribe(OnSwitchPage);
        }

        private void OnSwitchPage(NotifySwitchPageEventArgs args)
        {
            // ExitUI runs only when leaving this page: from SegmentPage to another page triggers
            // it, while switching onto SegmentPage or between other pages does nothing.
            if (args.NewPage != (int)PageId && args.OldPage == (int)PageId)
            {
                EditViewSolution.Manager.ExitUI();
            }
        }

        private void EditGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            //如果在切割中， 退出切割
            if (EditViewSolution.Manager.CurrentTimeline.IsCutting)
            {
                EditViewSolution.Manager.CurrentTimeline.IsCutting = false;
            }
        }

    }
}
