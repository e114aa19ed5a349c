/*
 * Shows one segment effect bound to a BaseSegmentEffectViewModel: after loading it tells the view
 * model the view is ready, and header clicks toggle the model's IsExpanded flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Interaction logic for SegmentEffect
    /// </summary>
    public partial class SegmentEffect : UserControl
    {
        public SegmentEffect()
        {
            InitializeComponent();
            Loaded += SegmentEffect_Loaded;
        }

        void SegmentEffect_Loaded(object sender, RoutedEventArgs e)
        {
            // ContextIdle priority runs this after pending layout and render work, so the view
            // model is told only once the view is settled.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                var vm = DataContext as BaseSegmentEffectViewModel;
                if (vm != null)
                {
                    vm.OnSegmentEffectViewReady();
                }
            }), System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        private bool _headerMouseDown = false;
        private void Header_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Toggles only when the press also landed on the header and the pointer never left;
            // any other release is ignored.
            if (_headerMouseDown)
            {
                (DataContext as BaseSegmentEffectViewModel).IsExpanded = !(DataContext as BaseSegmentEffectViewModel).IsExpanded;
                _headerMouseDown = false;
            }
        }

        private void Header_MouseLeave(object sender, MouseEventArgs e)
        {
            _headerMouseDown = false;
        }

        private void Header_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _headerMouseDown = true;
        }
    }
}
