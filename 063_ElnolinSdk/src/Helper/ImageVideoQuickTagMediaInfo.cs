/*
 * Second singleton quick-tag bar with the same drop and apply behavior; it registers its own width
 * dependency properties with defaults of 50 and 100, so its values stay separate from
 * ImageVideoQuickTagManager's.
 */
using System.Windows;

namespace Elnolin.Sdk.Helper
{
	public class ImageVideoQuickTagMediaInfo : ImageVideoQuickTag
    {
        /// <summary>
        /// Created before the DependencyProperty fields below are set, because they come later in
        /// the file, so the constructor must leave them alone.
        /// </summary>
        private static ImageVideoQuickTagMediaInfo instance = new ImageVideoQuickTagMediaInfo();

        public ImageVideoQuickTagMediaInfo()
        {
        }

        public static ImageVideoQuickTagMediaInfo Instance
        {
            get { return instance; }
        }

        public override double QuickTagItemWidth
        {
            get { return (double)GetValue(QuickTagItemWidthProperty); }
            set { SetValue(QuickTagItemWidthProperty, value); }
        }

        public override double QuickTagItemPanelWidth 
        {
            get { return (double)GetValue(QuickTagItemPanelWidthProperty); }
            set { SetValue(QuickTagItemPanelWidthProperty, value); }
        }

		public static readonly DependencyProperty QuickTagItemWidthProperty =
            DependencyProperty.Register("QuickTagItemWidth", typeof(double), typeof(ImageVideoQuickTagMediaInfo), new FrameworkPropertyMetadata(50d));

        public static readonly DependencyProperty QuickTagItemPanelWidthProperty =
            DependencyProperty.Register("QuickTagItemPanelWidth", typeof(double), typeof(ImageVideoQuickTagMediaInfo), new FrameworkPropertyMetadata(100d));      
    }
}
