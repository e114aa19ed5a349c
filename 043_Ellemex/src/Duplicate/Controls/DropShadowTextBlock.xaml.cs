/*
 * Declares text and shadow settings as dependency properties so they can be styled, bound or
 * animated. Defaults are empty text, an offset of 1, a margin of 1,1,0,0 and a violet brush.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// Interaction logic for DropShadowTextBlock.xaml
    /// </summary>
    public partial class DropShadowTextBlock : UserControl
    {
        /// <summary>
        /// Defaults to an empty string, not null, so a consumer always reads a string until one is
        /// set.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(DropShadowTextBlock), new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Defaults to 1; it is a plain double.
        /// </summary>
        public static readonly DependencyProperty ShadowOffsetProperty =
DependencyProperty.Register("ShadowOffset", typeof(double), typeof(DropShadowTextBlock), new UIPropertyMetadata(1D));

        /// <summary>
        /// The default Thickness(1, 1, 0, 0) shifts the shadow one unit right and one unit down
        /// from the top-left.
        /// </summary>
        public static readonly DependencyProperty ShadowMarginProperty =
DependencyProperty.Register("ShadowMargin", typeof(Thickness), typeof(DropShadowTextBlock), new UIPropertyMetadata(new Thickness(1, 1, 0, 0)));

        /// <summary>
        /// The default violet brush lives in the property metadata, so that one default instance is
        /// shared by every control that never sets the property.
        /// </summary>
        public static readonly DependencyProperty ShadowBrushProperty =
DependencyProperty.Register("ShadowBrush", typeof(Brush), typeof(DropShadowTextBlock), new UIPropertyMetadata(new SolidColorBrush(Colors.Violet)));

      
        public DropShadowTextBlock()
        {
            InitializeComponent();
        }


        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public double ShadowOffset
        {
            get { return (double)GetValue(ShadowOffsetProperty); }
            set { SetValue(ShadowOffsetProperty, value); }
        }

        public Thickness ShadowMargin
        {
            get { return (Thickness)GetValue(ShadowMarginProperty); }
            set { SetValue(ShadowMarginProperty, value); }
        }

        public Brush ShadowBrush
        {
            get { return (Brush)GetValue(ShadowBrushProperty); }
            set { SetValue(ShadowBrushProperty, value); }
        }

    }
}
