/*
 * Attaches a command to any public instance event of a WPF element through two attached
 * properties. Setting RoutedEventName looks the event up by reflection and subscribes a handler
 * made by a new EventHooker. When the event fires, that handler reads TheCommandToRun from the
 * sender at that moment and executes it. Because the command is read at raise time, the two
 * properties can be set in either order.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
namespace BackItUp.Theme.Commands
{
    public static class SingleEventCommand
    {
        public static readonly DependencyProperty TheCommandToRunProperty =
            DependencyProperty.RegisterAttached("TheCommandToRun",
                typeof(ICommand), typeof(SingleEventCommand), new FrameworkPropertyMetadata(null));

        public static ICommand GetTheCommandToRun(DependencyObject d)
        {
            return (ICommand)d.GetValue(TheCommandToRunProperty);
        }

        public static void SetTheCommandToRun(DependencyObject d, ICommand value)
        {
            d.SetValue(TheCommandToRunProperty, value);
        }

        public static readonly DependencyProperty RoutedEventNameProperty =
            DependencyProperty.RegisterAttached(
                "RoutedEventName",
                typeof(string),
                typeof(SingleEventCommand),
                new FrameworkPropertyMetadata(string.Empty,
                    new PropertyChangedCallback(OnRoutedEventNameChanged)));

        public static string GetRoutedEventName(DependencyObject d)
        {
            return (string)d.GetValue(RoutedEventNameProperty);
        }

        public static void SetRoutedEventName(DependencyObject d, string value)
        {
            d.SetValue(RoutedEventNameProperty, value);
        }

        private static void OnRoutedEventNameChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            string eventName = (string)e.NewValue;

            // A null element or an empty name, including the empty default value, wires nothing.
            if (d == null || string.IsNullOrEmpty(eventName))
            {
                return;
            }

            EventHooker eventHooker = new EventHooker();
            eventHooker.ObjectWithAttachedCommand = d;

            // Only public instance events are found; a name that matches none leaves the element
            // unchanged and raises no error.
            EventInfo eventInfo =
                d.GetType().GetEvent(eventName, BindingFlags.Instance | BindingFlags.Public);

            if (eventInfo != null)
            {
                eventInfo.RemoveEventHandler(d,
                    eventHooker.GetNewEventHandlerToRunCommand(eventInfo));
                eventInfo.AddEventHandler(d,
                    eventHooker.GetNewEventHandlerToRunCommand(eventInfo));
            }
        }
    }

    /// <summary>
    /// Builds the delegate that links an event to the command lookup, and holds the element the
    /// command is attached to.
    /// </summary>
    internal sealed class EventHooker
    {
        /// <summary>
        /// A reference to the obj that has the command attached.
        /// The sender on the executed method will be set to this object.
        /// </summary>
        public DependencyObject ObjectWithAttachedCommand { get; set; }

        public Delegate GetNewEventHandlerToRunCommand(EventInfo eventInfo)
        {
            Delegate d = null;

            if (eventInfo == null)
            {
                throw new ArgumentNullException("eventInfo");
            }

            if (eventInfo.EventHandlerType == null)
            {
                throw new ArgumentException("EventHandlerType is null");
            }

            if (d == null)
            {
                // CreateDelegate binds OnEventRaised(object, EventArgs) to the event's handler
                // type. Through parameter contravariance this fits types such as
                // RoutedEventHandler or MouseButtonEventHandler, while a handler type of another
                // shape makes CreateDelegate throw.
                d = Delegate.CreateDelegate(eventInfo.EventHandlerType, this,
                    this.GetType().GetMethod("OnEventRaised",
                        BindingFlags.Instance | BindingFlags.NonPublic));
            }

            return d;
        }

        /// <summary>
        /// This is the eventual method that is called anytime the wired event
        /// on sender is fired.
        /// </summary>
        private void OnEventRaised(object sender, EventArgs e)
        {
            /* get the command and run it */
            ICommand command =
                (ICommand)(sender as DependencyObject).
                    GetValue(SingleEventCommand.TheCommandToRunProperty);

            // With no command attached the event is ignored; otherwise the element that raised it
            // becomes the command parameter, and Execute is called without checking CanExecute.
            if (command != null)
            {
                command.Execute(sender);
            }
        }
    }
}
