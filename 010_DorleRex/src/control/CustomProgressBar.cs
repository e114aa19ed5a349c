/*
 * Progress bar that fills Children with one CustomProgressBarChild per ItemWidth-wide slot in the
 * template part PART_ItemsControl. The list is rebuilt when that part's width changes or when
 * ItemWidth changes. Each block's start is staggered by a fixed cycle, and all blocks share a
 * duration proportional to their count, so the animation runs across the row.
 */
using DorleRex.Helper;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace DorleRex.control
{
    [TemplatePart(Name = "PART_ItemsControl", Type = typeof(ItemsControl))]
    public class CustomProgressBar : ProgressBar
    {
        private static readonly string ItemsControlName = "PART_ItemsControl";

        public static readonly DependencyProperty ItemWidthProperty =
            DependencyProperty.Register("ItemWidth", typeof(double),
                    typeof(CustomProgressBar), new UIPropertyMetadata(23.0, OnItemWidthChanged));

        static CustomProgressBar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomProgressBar), new FrameworkPropertyMetadata(typeof(CustomProgressBar)));
        }

        /// <summary>
        /// Seconds between the starts of neighbouring blocks; it is also each block's share of the
        /// common duration.
        /// </summary>
        private double _animationCycle = 0.3;
        public CustomProgressBar()
        {
            _children = new ObservableCollection<CustomProgressBarChild>();
            
        }

        #region Public Properties
        public double ItemWidth
        {
            get { return (double)GetValue(ItemWidthProperty); }
            set { SetValue(ItemWidthProperty, value); }
        }

        private ObservableCollection<CustomProgressBarChild> _children;
        public ObservableCollection<CustomProgressBarChild> Children
        {
            get { return _children; }
        }
        #endregion

        #region Private Methods
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The SizeChanged hookup is how the row follows later resizes; without the part,
            // neither resizes nor ItemWidth changes update the blocks.
            FrameworkElement itemsControl = this.FindChildByName(ItemsControlName);

            if (itemsControl != null)
            {
                itemsControl.SizeChanged += CustomProgressBar_SizeChanged;
            }
        }

        private void CustomProgressBar_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Height-only changes are ignored because only width affects the block count.
            if (e.WidthChanged)
            {
                UpdateChildren(e.NewSize.Width, ItemWidth);
            }
        }

        private static void OnItemWidthChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            CustomProgressBar bar = sender as CustomProgressBar;
            if (bar != null)
            {
                FrameworkElement itemsControl = bar.FindChildByName(ItemsControlName);
                if (itemsControl != null)
                {
                    // Uses the part's current ActualWidth; before layout that is 0, which yields
                    // no blocks.
                    bar.UpdateChildren(itemsControl.ActualWidth, (double)e.NewValue);
                }
            }
        }

        private void UpdateChildren(double actualWidth, double itemWidth)
        {
            // A 240-wide part with ItemWidth 23 gives floor(10.43) = 10 blocks, each running 0.3 ×
            // 10 = 3 s and starting at 0, 0.3, … 2.7 s.
            int expectedChildrenCount = (int)Math.Floor(actualWidth / itemWidth);
            int currentChildrenCount = _children.Count;

            // An unchanged count returns early, so a resize that fits the same number of blocks
            // does not restart their animations.
            if (expectedChildrenCount == currentChildrenCount)
            {
                return;
            }

            // Otherwise every block is replaced, since they all share a duration that depends on
            // the count.
            _children.Clear();

            Duration itemDuration = new Duration(TimeSpan.FromSeconds(_animationCycle * expectedChildrenCount));

            for (int i = 0; i < expectedChildrenCount; ++i)
            {
                var item = new CustomProgressBarChild
                {
                    BeginTime = TimeSpan.FromSeconds(_animationCycle * i),
                    Duration = itemDuration
                };

                _children.Insert(i, item);
            }
        }
        #endregion
    }
}
