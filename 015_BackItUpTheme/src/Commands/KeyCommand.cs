/*
 * Binds a keyboard gesture to a command on a UI element by adding an InputBinding. The command can
 * come from a caller-supplied CommandBinding, from routed execute and can-execute handlers, from
 * Prism delegates or from a ready ICommand. The instance only holds the command and never removes
 * the bindings it added, so they stay on the element.
 */
using Microsoft.Practices.Prism.Commands;
using System;
using System.Windows.Input;

namespace BackItUp.Theme.Commands
{
    public class KeyCommand
    {
        ICommand keyCommand;
        CommandBinding bindingcommand;

        /// <summary>
        /// Private, so every instance is built with a gesture and a target element.
        /// </summary>
        private KeyCommand()
        {
        }

        public KeyCommand(KeyGesture key, System.Windows.UIElement bingingSource, CommandBinding comd)
        {
            keyCommand = new RoutedCommand();
            // The passed CommandBinding is changed in place: its Command is replaced by the new
            // RoutedCommand, so the gesture and that binding share one command.
            comd.Command = keyCommand;
            // Stops a reused CommandBinding from being added twice; the InputBinding below is
            // still added on every call, so two calls with the same gesture leave two input
            // bindings.
            if (!bingingSource.CommandBindings.Contains(comd))
            {
                bingingSource.CommandBindings.Add(comd);
            }
            InputBinding ib = new InputBinding(keyCommand, key);
            bingingSource.InputBindings.Add(ib);
        }

        public KeyCommand(KeyGesture key, System.Windows.UIElement bingingSource, CanExecuteRoutedEventHandler canFuc, ExecutedRoutedEventHandler executeFuc)
        {
            keyCommand = new RoutedCommand();

            bindingcommand = new CommandBinding(keyCommand);
            bindingcommand.Executed += new ExecutedRoutedEventHandler(executeFuc);
            bindingcommand.CanExecute += new CanExecuteRoutedEventHandler(canFuc);

            bingingSource.CommandBindings.Add(bindingcommand);

            InputBinding ib = new InputBinding(keyCommand, key);
            bingingSource.InputBindings.Add(ib);
        }

        public KeyCommand(KeyGesture key, System.Windows.UIElement bindingSource, Action executeMethod, Func<bool> canExecuteMethod)
        {
            // A DelegateCommand runs its delegates itself, so no CommandBinding is needed on the
            // element.
            keyCommand = new DelegateCommand(executeMethod, canExecuteMethod);

            InputBinding ib = new InputBinding(keyCommand, key);
            bindingSource.InputBindings.Add(ib);
        }

        public KeyCommand(KeyGesture key, System.Windows.UIElement bindingSource, ICommand command)
        {
            keyCommand = command;

            InputBinding ib = new InputBinding(keyCommand, key);
            bindingSource.InputBindings.Add(ib);
        }
    }
}
