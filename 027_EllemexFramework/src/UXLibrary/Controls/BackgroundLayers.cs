/*
 * Code-behind for a XAML-defined element that holds a Target control and declares three attached
 * properties: HoveredBackground, DisabledBackground and CornerRadius. Any DependencyObject can
 * carry these. None of them has a change callback or default metadata, so the class only stores
 * values. The brushes read as null and the corner radius as zero on every corner until something
 * sets them. The static Get and Set pairs are the accessors the XAML parser looks for on attached
 * properties, so their names must keep matching the registered names.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ellemex.Framework.UXLibrary.Controls
{
    internal partial class BackgroundLayers
    {
        #region --- Fields ---

        #region Target DP

        // Using a DependencyProperty as the backing store for Target.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TargetProperty =
            DependencyProperty.Register("Target", typeof(Control), typeof(BackgroundLayers));

        #endregion

        #region HoveredBackground AP

        // Using a DependencyProperty as the backing store for HoveredBackground.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty HoveredBackgroundProperty =
            DependencyProperty.RegisterAttached("HoveredBackground", typeof(Brush), typeof(BackgroundLayers));

        #endregion

        #region DisabledBackground

        // Using a DependencyProperty as the backing store for DisabledBackground.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DisabledBackgroundProperty =
            DependencyProperty.RegisterAttached("DisabledBackground", typeof(Brush), typeof(BackgroundLayers));

        #endregion

        #region CornerRadius

        // Using a DependencyProperty as the backing store for CornerRadius.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.RegisterAttached(
                "CornerRadius",
                typeof(CornerRadius),
                typeof(BackgroundLayers));

        #endregion

        #endregion

        #region --- Properties ---

        #region Target DP

        /// <summary>
        /// Stored through TargetProperty, so it can be bound or styled, and setting it runs no
        /// other code in this class.
        /// </summary>
        public Control Target
        {
            get { return (Control)GetValue(TargetProperty); }
            set { SetValue(TargetProperty, value); }
        }

        #endregion

        #endregion

        #region --- Construction ---

        public BackgroundLayers()
        {
            // Loads the markup half of this partial class, and must run before any element
            // declared there is used.
            InitializeComponent();
        }

        #endregion

        #region public static DependencyProperty accessors

        #region HoveredBackground AP

        /// <summary>
        /// Reads the value attached to obj, or null when none is set. obj must not be null, since
        /// GetValue is called on it.
        /// </summary>
        public static Brush GetHoveredBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(HoveredBackgroundProperty);
        }

        public static void SetHoveredBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(HoveredBackgroundProperty, value);
        }

        #endregion

        #region DisabledBackground

        public static Brush GetDisabledBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(DisabledBackgroundProperty);
        }

        public static void SetDisabledBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(DisabledBackgroundProperty, value);
        }

        #endregion

        #region CornerRadius

        /// <summary>
        /// Returns a CornerRadius of all zeros when nothing has been attached to obj.
        /// </summary>
        public static CornerRadius GetCornerRadius(DependencyObject obj)
        {
            return (CornerRadius)obj.GetValue(CornerRadiusProperty);
        }

        public static void SetCornerRadius(DependencyObject obj, CornerRadius value)
        {
            obj.SetValue(CornerRadiusProperty, value);
        }

        #endregion

        #endregion
    }
}
