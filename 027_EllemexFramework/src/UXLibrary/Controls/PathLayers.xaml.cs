/*
 * Code-behind for a XAML-defined element that holds a Target control and a Geometry and tracks its
 * own hover state in IsHovered. The mouse overrides update IsHovered and the isMouseOver flag only
 * while IsTargetHovered is false. When it is true they return at once and IsHovered keeps its last
 * value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Ellemex.Framework.UXLibrary.Controls
{
    internal partial class PathLayers
    {
        #region --- Fields ---

		#region Target DP

        // Using a DependencyProperty as the backing store for Target.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TargetProperty =
            DependencyProperty.Register("Target", typeof(Control), typeof(PathLayers));

        #endregion

        #region Geometry DP

        public static readonly DependencyProperty GeometryProperty =
            DependencyProperty.Register("Geometry", typeof(Geometry), typeof(PathLayers));

        #endregion

        #region IsTargetHovered

        /// <summary>
        /// Nothing in this class sets it. While it is true, the mouse overrides below change
        /// neither IsHovered nor the flag.
        /// </summary>
        public static readonly DependencyProperty IsTargetHoveredProperty =
            DependencyProperty.Register("IsTargetHovered", typeof(bool), typeof(PathLayers));

        #endregion

        #region IsHoveredProperty

        public static readonly DependencyProperty IsHoveredProperty =
            DependencyProperty.Register("IsHovered", typeof(bool), typeof(PathLayers));

        #endregion

        // For internal use only
        private bool isMouseOver = false;

        #endregion

        #region --- Properties ---

		#region Target DP

        public Control Target
        {
            get { return (Control)GetValue(TargetProperty); }
            set { SetValue(TargetProperty, value); }
        }

        #endregion

        #region Geometry DP

        public Geometry Geometry
        {
            get { return (Geometry)GetValue(GeometryProperty); }
            set { SetValue(GeometryProperty, value); }
        }

        #endregion

        #region IsTargetHovered

        public bool IsTargetHovered
        {
            get { return (bool)GetValue(IsTargetHoveredProperty); }
            set { SetValue(IsTargetHoveredProperty, value); }
        }

        #endregion

        #region IsHovered

        public bool IsHovered
        {
            get { return (bool)GetValue(IsHoveredProperty); }
            set { SetValue(IsHoveredProperty, value); }
        }

        #endregion

        #endregion

        #region --- Construction ---
        public PathLayers()
        {
            InitializeComponent();
        }
		
        #endregion


        #region --- Methods ---
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            if (IsTargetHovered == true)
                return;

            IsHovered = true;
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            if (IsTargetHovered == true)
                return;

            // Leaving keeps IsHovered true only if a left press came after the last move. Enter
            // sets IsHovered true, a press sets the flag, and a leave with no move in between
            // leaves IsHovered true. Any move first clears the flag, so the leave then sets
            // IsHovered false.
            IsHovered = isMouseOver;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (IsTargetHovered == true)
                return;

            // Set on press and cleared by the next OnMouseMove, so it records whether the pointer
            // has stayed still since the last left press.
            isMouseOver = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (IsTargetHovered == true)
                return;

            isMouseOver = false;
        }
        #endregion
    }
}
