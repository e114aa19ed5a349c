/*
 * Extends a toggle button with image and layout settings stored as dependency properties, each
 * with a plain property wrapper. The constructor points WPF at a style keyed by this class, so
 * that style decides how the settings are drawn. Apart from the constructor the class holds no
 * logic: a button left unset shows no image, 3-unit margins, a horizontal layout and uniform
 * stretch.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using Orientation = System.Windows.Controls.Orientation;
using System.Windows.Media;

namespace BackItUp.Theme.CustomControl
{
    public class PopupPanelButton : ToggleButton
    {
        #region DependencyProperty
        /// <summary>
        /// Registering each setting as a dependency property lets styles, triggers and bindings set
        /// it; a binding in XAML writes the property directly and never calls the wrapper below, so
        /// logic added to a wrapper setter would not run for bound values.
        /// </summary>
        public static readonly DependencyProperty BtnImageProperty =
            DependencyProperty.Register("BtnImage", typeof(ImageSource), typeof(PopupPanelButton),
                new UIPropertyMetadata(null));
        public static readonly DependencyProperty ImageMarginProperty =
            DependencyProperty.Register("ImageMargin", typeof(Thickness), typeof(PopupPanelButton),
                new UIPropertyMetadata(new Thickness(3)));
        public static readonly DependencyProperty TextMarginProperty =
            DependencyProperty.Register("TextMargin", typeof(Thickness), typeof(PopupPanelButton),
                new UIPropertyMetadata(new Thickness(3)));
        /// <summary>
        /// NaN is the value WPF uses for an unset Width or Height, so an element bound to these
        /// defaults sizes itself rather than taking a fixed size.
        /// </summary>
        public static readonly DependencyProperty ImageHeightProperty = 
            DependencyProperty.Register("ImageHeight", typeof(double), typeof(PopupPanelButton), 
                new UIPropertyMetadata(double.NaN));
        public static readonly DependencyProperty ImageWidthProperty =
            DependencyProperty.Register("ImageWidth", typeof(double), typeof(PopupPanelButton), 
                new UIPropertyMetadata(double.NaN));
        public static readonly DependencyProperty OrientationProperty = 
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(PopupPanelButton), 
                new UIPropertyMetadata(Orientation.Horizontal));
        public static readonly DependencyProperty StretchProperty = 
            DependencyProperty.Register("Stretch", typeof(Stretch), typeof(PopupPanelButton), 
                new UIPropertyMetadata(Stretch.Uniform));
        #endregion

        #region Properties
        /// <summary>
        /// Each wrapper only forwards to GetValue and SetValue, so reading the wrapper and reading
        /// the dependency property always give the same value.
        /// </summary>
        public ImageSource BtnImage
        {
            get { return (ImageSource)GetValue(BtnImageProperty); }
            set { SetValue(BtnImageProperty, value); }
        }

        public Thickness ImageMargin
        {
            get { return (Thickness)GetValue(ImageMarginProperty); }
            set { SetValue(ImageMarginProperty, value); }
        }

        public Thickness TextMargin
        {
            get { return (Thickness)GetValue(TextMarginProperty); }
            set { SetValue(TextMarginProperty, value); }
        }

        public double ImageWidth
        {
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        public double ImageHeight
        {
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public Stretch Stretch
        {
            get { return (Stretch)GetValue(StretchProperty); }
            set { SetValue(StretchProperty, value); }
        }
        #endregion

        #region Constructors
        public PopupPanelButton()
        {
            // Without this the control would inherit the ToggleButton style key and never pick up
            // a style defined for PopupPanelButton.
            DefaultStyleKey = typeof(PopupPanelButton);
        }
        #endregion
    }
}
