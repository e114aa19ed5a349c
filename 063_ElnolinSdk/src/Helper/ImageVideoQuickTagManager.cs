/*
 * Singleton quick-tag bar whose item and panel widths are dependency properties registered on this
 * type, with defaults of 60 and 150; its tag manager command always returns NullCommand.Default.
 */
using System.Windows;
using System.Windows.Input;
using Ellemex.Library;
using System.Collections.Concurrent;

namespace Elnolin.Sdk.Helper
{
	public class ImageVideoQuickTagManager : ImageVideoQuickTag
    {
        /// <summary>
        /// Static initializers run in textual order, so this instance is built before the
        /// DependencyProperty fields below are set; the constructor must not read or write those
        /// properties.
        /// </summary>
        private static ImageVideoQuickTagManager instance = new ImageVideoQuickTagManager();        

        public ImageVideoQuickTagManager()
        {
        }

        public static ImageVideoQuickTagManager Instance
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
            DependencyProperty.Register("QuickTagItemWidth", typeof(double), typeof(ImageVideoQuickTagManager), new FrameworkPropertyMetadata(60d));

        public static readonly DependencyProperty QuickTagItemPanelWidthProperty =
            DependencyProperty.Register("QuickTagItemPanelWidth", typeof(double), typeof(ImageVideoQuickTagManager), new FrameworkPropertyMetadata(150d));

        public static ICommand OpenTagManagerCommand
        {
            get { return NullCommand.Default; }
        }                
    }
}
