/*
 * Attached properties that each hold a command for an element's Loaded or Unloaded event. Setting
 * a property hooks the matching event. When the event fires, the command is looked up on the
 * element and run with a null parameter.
 */
using System.Windows;
using System.Windows.Input;

namespace BackItUp.Theme.Commands
{
    /// <summary>
    /// Runs a command when an element is loaded or unloaded, so that a view bound to its own
    /// LoadedCommand and UnloadedCommand starts and ends its work with the element.
    /// </summary>
    public static class LifetimeCommands
    {
        public static readonly DependencyProperty LoadedProperty = DependencyProperty.RegisterAttached(
            "Loaded", typeof(ICommand), typeof(LifetimeCommands), new PropertyMetadata(null, OnLoadedChanged));

        public static readonly DependencyProperty UnloadedProperty = DependencyProperty.RegisterAttached(
            "Unloaded", typeof(ICommand), typeof(LifetimeCommands), new PropertyMetadata(null, OnUnloadedChanged));

        public static ICommand GetLoaded(DependencyObject element)
        {
            return (ICommand)element.GetValue(LoadedProperty);
        }

        public static void SetLoaded(DependencyObject element, ICommand value)
        {
            element.SetValue(LoadedProperty, value);
        }

        public static ICommand GetUnloaded(DependencyObject element)
        {
            return (ICommand)element.GetValue(UnloadedProperty);
        }

        public static void SetUnloaded(DependencyObject element, ICommand value)
        {
            element.SetValue(UnloadedProperty, value);
        }

        private static void OnLoadedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as FrameworkElement;
            if (element == null)
                return;
            // Removing first keeps a single subscription per element when the property is set
            // again. The handler is static, so this removal matches the one added earlier.
            element.Loaded -= Element_Loaded;
            // Setting the property to null leaves the event unhooked.
            if (e.NewValue != null)
                element.Loaded += Element_Loaded;
        }

        private static void OnUnloadedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as FrameworkElement;
            if (element == null)
                return;
            element.Unloaded -= Element_Unloaded;
            if (e.NewValue != null)
                element.Unloaded += Element_Unloaded;
        }

        private static void Element_Loaded(object sender, RoutedEventArgs e)
        {
            // The command is read when the event fires, so a command swapped in later is the one
            // that runs. Loaded can fire again when the element re-enters the tree, and the
            // command runs each time.
            Run(GetLoaded((DependencyObject)sender));
        }

        private static void Element_Unloaded(object sender, RoutedEventArgs e)
        {
            Run(GetUnloaded((DependencyObject)sender));
        }

        private static void Run(ICommand command)
        {
            // A command whose CanExecute returns false for a null parameter is skipped without
            // notice.
            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }
    }
}
