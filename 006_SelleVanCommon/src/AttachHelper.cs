/*
 * Lets XAML attach an ICommand to a routed event of an element, with one attached property per
 * event, covering load and unload, left-button presses, mouse movement and double clicks. Each
 * property's change callback subscribes a static handler to its event when a command is first set,
 * and unsubscribes it when the value goes back to null. The handlers keep no state of their own.
 * They read the command back from the sending element when the event fires, so replacing one
 * non-null command with another needs no resubscription. Every handler passes the element itself,
 * not the event args, as the command parameter.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;

namespace SelleVan.Common
{
    /// <summary>
    /// 用于附加属性的常用Command
    /// </summary>
    public class AttachHelper
    {
        #region Loaded
        /// <summary>
        /// Registered under the name "Loaded", which matches the SetLoaded and GetLoaded accessors
        /// that XAML uses for AttachHelper.Loaded. The default is null, so nothing is subscribed
        /// until a command is assigned.
        /// </summary>
        public static DependencyProperty LoadedCommandProperty =
            DependencyProperty.RegisterAttached(
                "Loaded", typeof(ICommand), typeof(AttachHelper), new FrameworkPropertyMetadata(null, LoadedChanged));
        public static void SetLoaded(DependencyObject target, ICommand value)
        {
            target.SetValue(LoadedCommandProperty, value);
        }
        public static ICommand GetLoaded(DependencyObject target)
        {
            return (ICommand)target.GetValue(LoadedCommandProperty);
        }
        /// <summary>
        /// It subscribes only on the change from null to a command, and unsubscribes only on the
        /// change from a command to null. A change from one command to another therefore keeps
        /// exactly one subscription instead of stacking handlers. Targets that are not
        /// FrameworkElements are ignored, because the Loaded event is declared there.
        /// </summary>
        private static void LoadedChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = target as FrameworkElement;
            if (element != null)
            {
                if (e.NewValue != null && e.OldValue == null)
                {
                    element.Loaded += element_Loaded;
                    // If the element has already loaded when the command is set, for example
                    // through a late binding or style, Loaded will not fire again for this load.
                    // The handler is called directly so the command still runs now.
                    if (element.IsLoaded)
                    {
                        element_Loaded(element, new RoutedEventArgs());
                    }
                }
                else if (e.NewValue == null && e.OldValue != null)
                {
                    element.Loaded -= element_Loaded;
                }
            }
        }
        /// <summary>
        /// Runs whatever command is stored on the sender at that moment, with the element as
        /// parameter. CanExecute is not consulted. The Unloaded, preview-button and MouseMove
        /// handlers below follow the same pattern.
        /// </summary>
        private static void element_Loaded(object sender, RoutedEventArgs e)
        {
            ((ICommand)(sender as FrameworkElement)
                .GetValue(LoadedCommandProperty))
                .Execute(sender);
        }
        #endregion

        #region UnLoaded
        /// <summary>
        /// Uses the same subscription scheme as Loaded, but without an immediate call: an Unloaded
        /// that has already happened is not replayed.
        /// </summary>
        public static DependencyProperty UnLoadedCommandProperty =
            DependencyProperty.RegisterAttached(
                "UnLoaded", typeof(ICommand), typeof(AttachHelper), new FrameworkPropertyMetadata(null, UnLoadedChanged));
        public static void SetUnLoaded(DependencyObject target, ICommand value)
        {
            target.SetValue(UnLoadedCommandProperty, value);
        }
        public static ICommand GetUnLoaded(DependencyObject target)
        {
            return (ICommand)target.GetValue(UnLoadedCommandProperty);
        }
        private static void UnLoadedChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = target as FrameworkElement;
            if (element != null)
            {
                if (e.NewValue != null && e.OldValue == null)
                {
                    element.Unloaded += element_UnLoaded;
                }
                else if (e.NewValue == null && e.OldValue != null)
                {
                    element.Unloaded -= element_UnLoaded;
                }
            }
        }
        private static void element_UnLoaded(object sender, RoutedEventArgs e)
        {
            ((ICommand)(sender as FrameworkElement)
                .GetValue(UnLoadedCommandProperty))
                .Execute(sender);
        }
        #endregion

        #region PreviewMouseLeftButtonDown
        /// <summary>
        /// Preview events tunnel from the root downward. This command therefore runs before
        /// handlers on the element's descendants, and before the element's own bubbling
        /// MouseLeftButtonDown, even when a child control later marks the press handled.
        /// </summary>
        public static DependencyProperty PreviewMouseLeftButtonDownCommandProperty =
            DependencyProperty.RegisterAttached(
                "PreviewMouseLeftButtonDown", typeof(ICommand), typeof(AttachHelper), new FrameworkPropertyMetadata(null, PreviewMouseLeftButtonDownChanged));
        public static void SetPreviewMouseLeftButtonDown(DependencyObject target, ICommand value)
        {
            target.SetValue(PreviewMouseLeftButtonDownCommandProperty, value);
        }
        public static ICommand GetPreviewMouseLeftButtonDown(DependencyObject target)
        {
            return (ICommand)target.GetValue(PreviewMouseLeftButtonDownCommandProperty);
        }
        private static void PreviewMouseLeftButtonDownChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = target as FrameworkElement;
            if (element != null)
            {
                if (e.NewValue != null && e.OldValue == null)
                {
                    element.PreviewMouseLeftButtonDown += element_PreviewMouseLeftButtonDown;
                }
                else if (e.NewValue == null && e.OldValue != null)
                {
                    element.PreviewMouseLeftButtonDown -= element_PreviewMouseLeftButtonDown;
                }
            }
        }
        private static void element_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ((ICommand)(sender as FrameworkElement)
                .GetValue(PreviewMouseLeftButtonDownCommandProperty))
                .Execute(sender);
        }
        #endregion

        #region PreviewMouseLeftButtonUp
        public static DependencyProperty PreviewMouseLeftButtonUpCommandProperty =
            DependencyProperty.RegisterAttached(
                "PreviewMouseLeftButtonUp", typeof(ICommand), typeof(AttachHelper), new FrameworkPropertyMetadata(null, PreviewMouseLeftButtonUpChanged));
        public static void SetPreviewMouseLeftButtonUp(DependencyObject target, ICommand value)
        {
            target.SetValue(PreviewMouseLeftButtonUpCommandProperty, value);
        }
        public static ICommand GetPreviewMouseLeftButtonUp(DependencyObject target)
        {
            return (ICommand)target.GetValue(PreviewMouseLeftButtonUpCommandProperty);
        }
        private static void PreviewMouseLeftButtonUpChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = target as FrameworkElement;
            if (element != null)
            {
                if (e.NewValue != null && e.OldValue == null)
                {
                    element.PreviewMouseLeftButtonUp += element_PreviewMouseLeftButtonUp;
                }
                else if (e.NewValue == null && e.OldValue != null)
                {
                    element.PreviewMouseLeftButtonUp -= element_PreviewMouseLeftButtonUp;
                }
            }
        }
        private static void element_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ((ICommand)(sender as FrameworkElement)
                .GetValue(PreviewMouseLeftButtonUpCommandProperty))
                .Execute(sender);
        }
        #endregion

        #region MouseMove
        public static DependencyProperty MouseMoveCommandProperty =
            DependencyProperty.RegisterAttached(
                "MouseMove", typeof(ICommand), typeof(AttachHelper), new FrameworkPropertyMetadata(null, MouseMoveChanged));
        public static void SetMouseMove(DependencyObject target, ICommand value)
        {
            target.SetValue(MouseMoveCommandProperty, value);
        }
        public static ICommand GetMouseMove(DependencyObject target)
        {
            return (ICommand)target.GetValue(MouseMoveCommandProperty);
        }
        private static void MouseMoveChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = target as FrameworkElement;
            if (element != null)
            {
                if (e.NewValue != null && e.OldValue == null)
                {
                    element.MouseMove += element_MouseMove;
                }
                else if (e.NewValue == null && e.OldValue != null)
                {
                    element.MouseMove -= element_MouseMove;
                }
            }
        }
        /// <summary>
        /// The MouseEventArgs, including the pointer position, are not forwarded. A command that
        /// needs the position has to query it from the element passed as the parameter.
        /// </summary>
        private static void element_MouseMove(object sender, MouseEventArgs e)
        {
            ((ICommand)(sender as FrameworkElement)
                .GetValue(MouseMoveCommandProperty))
                .Execute(sender);
        }
        #endregion

        #region MouseDoubleClick
        public static ICommand GetMouseDoubleClick(DependencyObject d)
        {
            return (ICommand)d.GetValue(MouseDoubleClickProperty);
        }

        public static void SetMouseDoubleClick(DependencyObject d, ICommand value)
        {
            d.SetValue(MouseDoubleClickProperty, value);
        }
        public static readonly DependencyProperty MouseDoubleClickProperty =
    DependencyProperty.RegisterAttached("MouseDoubleClick", typeof(ICommand), typeof(AttachHelper), new FrameworkPropertyMetadata(null, OnMouseDoubleClickChanged));

        /// <summary>
        /// Uses the same null-transition scheme, but accepts any UIElement. It calls AddHandler
        /// instead of subscribing to a CLR event, which lets it receive presses that have already
        /// been handled.
        /// </summary>
        private static void OnMouseDoubleClickChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = d as UIElement;
            if (element != null)
            {
                if (e.OldValue == null && e.NewValue != null)
                {
                    // The last argument, true (handledEventsToo), makes the handler run even after
                    // an inner control such as a Button has marked MouseDown handled.
                    // MouseDownEvent covers every button, so a right- or middle-button double
                    // click also triggers the command.
                    element.AddHandler(UIElement.MouseDownEvent, new MouseButtonEventHandler(UIElement_MouseDoubleDown), true);
                }

                if (e.OldValue != null && e.NewValue == null)
                {
                    // A new delegate to the same static method compares equal to the one that was
                    // added, so this call removes the registered handler.
                    element.RemoveHandler(UIElement.MouseDownEvent, new MouseButtonEventHandler(UIElement_MouseDoubleDown));
                }
            }
        }

        private static void UIElement_MouseDoubleDown(object sender, MouseButtonEventArgs e)
        {

            var element = (sender as UIElement);

            // ClickCount is 2 on the second press of a double click and keeps rising during a
            // triple click. Every press after the first, within the system double-click time, runs
            // the command again.
            if (e.ClickCount > 1)
            {

                ICommand command = (ICommand)element.GetValue(MouseDoubleClickProperty);
                if (command != null)
                {
                    if (command.CanExecute(sender))
                    {
                        command.Execute(sender);
                    }
                    // Handled is set whenever a command exists, even when CanExecute refused.
                    // Outer handlers registered without handledEventsToo therefore never see the
                    // double click.
                    e.Handled = true;
                }
            }
        }
        #endregion

        #region MouseLeftButtonDoubleClick 鼠标左键双击命令
        public static ICommand GetMouseLeftButtonDoubleClick(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(MouseLeftButtonDoubleClickProperty);
        }

        public static void SetMouseLeftButtonDoubleClick(DependencyObject obj, ICommand value)
        {
            obj.SetValue(MouseLeftButtonDoubleClickProperty, value);
        }

        public static readonly DependencyProperty MouseLeftButtonDoubleClickProperty = DependencyProperty.RegisterAttached("MouseLeftButtonDoubleClick",
    typeof(ICommand), typeof(AttachHelper), new FrameworkPropertyMetadata(null, OnMouseLeftButtonDoubleClickChanged));

        private static void OnMouseLeftButtonDoubleClickChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = d as UIElement;
            if (element != null)
            {
                if (e.OldValue == null && e.NewValue != null)
                {

                    // Unlike MouseDoubleClick, this passes handledEventsToo as false. A left press
                    // already marked handled before it reaches this element, for example by a
                    // Button or TextBox inside it, never calls this handler, so the double click
                    // goes unnoticed.
                    element.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(UIElement_MouseLeftButtonDoubleDown), false);

                }

                if (e.OldValue != null && e.NewValue == null)
                {
                    element.RemoveHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(UIElement_MouseLeftButtonDoubleDown));
                }
            }
        }

        private static void UIElement_MouseLeftButtonDoubleDown(object sender, MouseButtonEventArgs e)
        {

            var element = (sender as UIElement);

            // Applies the same test as UIElement_MouseDoubleDown, limited to the left button by
            // the event it listens to. A command that exists but refuses execution still marks the
            // press handled.
            if (e.ClickCount > 1)
            {


                ICommand command = (ICommand)element.GetValue(MouseLeftButtonDoubleClickProperty);
                if (command != null)
                {
                    if (command.CanExecute(sender))
                    {
                        command.Execute(sender);

                    }
                    e.Handled = true;
                }
            }
        }
        #endregion
    }
}
