/*
 * A UserControl base that keeps display text, placeholder text and font size as dependency
 * properties, and switches between a read mode and an editing mode through the two-way IsEditing
 * property. On Loaded it subscribes to the mouse-down previews of each window open at that moment.
 * Unless F2 is turned off, it also subscribes to KeyDown of a focusable ancestor. Unloaded removes
 * the same handlers. Mouse presses in those windows go to the AcceptInputText hook, F2 sets
 * IsEditing, and each change of IsEditing reaches the OnEditingChanged hook, so subclasses work
 * only by overriding these two hooks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Ellemex.Library.Extensions;

namespace Elnolin.Sdk.Controls
{
    /// <summary>
    /// Base class for controls with two modes: read only mode  and editable mode.
    /// </summary>
    public class EditableTextBlockBase : UserControl
    {
        #region Dependency properties

        #region DefaultText
        /// <summary>
        /// Text used as replacement for empty text.
        /// </summary>
        protected static readonly DependencyProperty DefaultTextProperty =
            DependencyProperty.Register(
            "DefaultText",
            typeof(string),
            typeof(EditableTextBlockBase),
            new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Its registration field is protected, unlike most others here, so subclasses can use the
        /// identifier directly, for example in bindings; the default is an empty string.
        /// </summary>
        public string DefaultText
        {
            get { return (string)base.GetValue(DefaultTextProperty); }
            set { base.SetValue(DefaultTextProperty, value); }
        }
        #endregion // DefaultText

        #region Text
        /// <summary>
        /// Text to display in control.
        /// </summary>
        private static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(
            "Text",
            typeof(string),
            typeof(EditableTextBlockBase),
            new UIPropertyMetadata(string.Empty));

        public string Text
        {
            get { return (string)base.GetValue(TextProperty); }
            set { base.SetValue(TextProperty, value); }
        }

        #endregion // Text

        #region BindingToSourceText
        /// <summary>
        /// Text from binding to source.
        /// </summary>
        private static readonly DependencyProperty BindingToSourceTextProperty =
            DependencyProperty.Register(
            "BindingToSourceText",
            typeof(string),
            typeof(EditableTextBlockBase),
            new UIPropertyMetadata(string.Empty));

        public string BindingToSourceText
        {
            get { return (string)base.GetValue(BindingToSourceTextProperty); }
            set { base.SetValue(BindingToSourceTextProperty, value); }
        }

        #endregion // BindingToSourceText

        #region TextBlockFontSize
        /// <summary>
        /// Sets TextBlock FontSize property.
        /// </summary>
        private static readonly DependencyProperty TextBlockFontSizeProperty =
            DependencyProperty.Register(
            "TextBlockFontSize",
            typeof(double),
            typeof(EditableTextBlockBase),
            new UIPropertyMetadata(14.0));

        public double TextBlockFontSize
        {
            get { return (double)base.GetValue(TextBlockFontSizeProperty); }
            set { base.SetValue(TextBlockFontSizeProperty, value); }
        }

        #endregion //TextBlockFontSize

        #region IsEditing
        /// <summary>
        /// Sets IsEditing state.
        /// </summary>
        private static readonly DependencyProperty IsEditingProperty =
            DependencyProperty.Register(
            "IsEditing",
            typeof(bool),
            typeof(EditableTextBlockBase),
            new FrameworkPropertyMetadata(IsEditing_Changed)
            {
                BindsTwoWayByDefault = true,
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

        /// <summary>
        /// Metadata makes bindings two-way by default and updates the source on every change, so a
        /// binding written without Mode still pushes edits back; each change goes through
        /// IsEditing_Changed.
        /// </summary>
        public bool IsEditing
        {
            get { return (bool)base.GetValue(IsEditingProperty); }
            set { base.SetValue(IsEditingProperty, value); }
        }

        #endregion // IsEditing

        #region AllowInvalidFileNameChar
        /// <summary>
        /// Allows or not invalid chars in File Name.
        /// </summary>
        private static readonly DependencyProperty AllowInvalidFileNameCharProperty =
            DependencyProperty.Register(
            "AllowInvalidFileNameChar",
            typeof(bool),
            typeof(EditableTextBlockBase),
            new UIPropertyMetadata(false));

        public bool AllowInvalidFileNameChar
        {
            get { return (bool)base.GetValue(AllowInvalidFileNameCharProperty); }
            set { base.SetValue(AllowInvalidFileNameCharProperty, value); }
        }

        #endregion // AllowInvalidFileNameChar

        /// <summary>
        /// A plain CLR property, not a dependency property, so it cannot be a binding target or set
        /// by a style, and changing it raises no notification.
        /// </summary>
        public bool IsDoubleClickEditing { get; set; }

        #region IsShowBorderOnMouseOver
        /// <summary>
        /// Indicates whether the border will be rendered on mouse over.
        /// </summary>
        public static readonly DependencyProperty IsShowBorderOnMouseOverProperty =
            DependencyProperty.Register(
            "IsShowBorderOnMouseOver",
            typeof(bool),
            typeof(EditableTextBlockBase),
            new UIPropertyMetadata(false));

        /// <summary>
        /// Its registration field is public, so it can be used by name in styles and triggers.
        /// </summary>
        public bool IsShowBorderOnMouseOver
        {
            get { return (bool)base.GetValue(IsShowBorderOnMouseOverProperty); }
            set { base.SetValue(IsShowBorderOnMouseOverProperty, value); }
        }
        #endregion IsShowBorderOnMouseOver

        #region IsF2NotSupported
        /// <summary>
        /// Rename via F2 key is not supported.
        /// </summary>
        public static readonly DependencyProperty IsF2NotSupportedProperty =
            DependencyProperty.Register(
            "IsF2NotSupported",
            typeof(bool),
            typeof(EditableTextBlockBase),
            new UIPropertyMetadata(false));

        /// <summary>
        /// Read only in Self_Loaded, so changing it after the control is loaded adds or removes the
        /// F2 handler only at the next Loaded.
        /// </summary>
        public bool IsF2NotSupported
        {
            get { return (bool)base.GetValue(IsF2NotSupportedProperty); }
            set { base.SetValue(IsF2NotSupportedProperty, value); }
        }
        #endregion IsF2NotSupported

        #endregion //Dependency properties 

        /// <summary>
        /// Handlers are attached in Loaded and detached in Unloaded; while attached, the windows'
        /// event lists and the ancestor's KeyDown hold references to this control.
        /// </summary>
        public EditableTextBlockBase()
        {
            Loaded += Self_Loaded;
            Unloaded += Self_Unloaded;
        }

        /// <summary>
        /// Removes the handlers from each window open now; removing a handler that was never added
        /// to a window does nothing. Clearing focusableParent makes the next Loaded search for the
        /// ancestor again.
        /// </summary>
        private void Self_Unloaded(object sender, RoutedEventArgs e)
        {
            foreach (Window window in System.Windows.Application.Current.Windows)
            {
                window.PreviewMouseLeftButtonDown -= window_PreviewMouseLeftButtonDown;
                window.PreviewMouseRightButtonDown -= window_PreviewMouseRightButtonDown;
            }

            if (focusableParent != null)
            {
                focusableParent.KeyDown -= parent_KeyDown;
                focusableParent = null;
            }
        }

        /// <summary>
        /// Preview events tunnel from the window down, so every press in a subscribed window
        /// reaches this control before its target handles it; windows opened after this point are
        /// not subscribed.
        /// </summary>
        private void Self_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (Window window in System.Windows.Application.Current.Windows)
            {
                window.PreviewMouseLeftButtonDown += window_PreviewMouseLeftButtonDown;
                window.PreviewMouseRightButtonDown += window_PreviewMouseRightButtonDown;
            }

            if (!IsF2NotSupported)
            {
                // F2 works only while the element found here receives the key press; when no
                // ancestor matches, no key handler is attached and F2 does nothing.
                focusableParent = this.TryFindAncestor<FrameworkElement>(item => item.Focusable);
                if (focusableParent != null)
                {
                    focusableParent.KeyDown += parent_KeyDown;
                }
            }
        }

        /// <summary>
        /// Only F2 is acted on, and it is marked handled so it goes no further; setting IsEditing
        /// when it is already true triggers no hook.
        /// </summary>
        private void parent_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2)
            {
                IsEditing = true;
                e.Handled = true;
            }
        }

        /// <summary>
        /// The element whose KeyDown is subscribed, kept so Unloaded can detach from that same
        /// element; null when F2 is off or no ancestor was found.
        /// </summary>
        private FrameworkElement focusableParent;

        private void window_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            AcceptInputText(e);
        }

        /// <summary>
        /// Left and right presses go to the same hook with their event args, so overrides can read
        /// the press position.
        /// </summary>
        private void window_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            AcceptInputText(e);
        }

        private static void IsEditing_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Skips calls whose old and new values are equal, so OnEditingChanged sees only real
            // changes; the boxed bools are unboxed before forwarding.
            if (!e.NewValue.Equals(e.OldValue))
            {
                ((EditableTextBlockBase)sender).IsEditing_Changed((bool)e.OldValue, (bool)e.NewValue);
            }
        }

        private void IsEditing_Changed(bool oldValue, bool newValue)
        {
            OnEditingChanged(oldValue, newValue);
        }

        /// <summary>
        /// Runs after the new value is already stored, so IsEditing reads newValue inside an
        /// override.
        /// </summary>
        protected virtual void OnEditingChanged(bool oldValue, bool newValue) { }

        /// <summary>
        /// Receives every left and right press in the subscribed windows, including presses on this
        /// control itself, so an override has to tell inside from outside clicks, for example with
        /// IsMouseOverElement.
        /// </summary>
        protected virtual void AcceptInputText(MouseButtonEventArgs e) { }

        /// <summary>
        /// A bounding-box test: the press position is taken relative to the element and counts as
        /// inside when X is within 0 to ActualWidth and Y within 0 to ActualHeight, edges included.
        /// For a 100 by 20 element, (100, 5) is inside and (101, 5) is not. Null args, a null
        /// element or an element that is not visible give false.
        /// </summary>
        protected static bool IsMouseOverElement(MouseButtonEventArgs e, FrameworkElement element)
        {
            if (e == null || element == null || !element.IsVisible) return false;
            Point mousePositionOverElement = e.GetPosition(element);
            if (mousePositionOverElement.X >= 0 &&
                mousePositionOverElement.X <= element.ActualWidth &&
                mousePositionOverElement.Y >= 0 &&
                mousePositionOverElement.Y <= element.ActualHeight
                )
                return true;

            return false;
        }
    }
}
