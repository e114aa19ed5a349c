// Stand-in for Prism 4 (Microsoft.Practices.Prism), which no registry serves: only the members the backup program calls.
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
    /// <summary>
    /// Runs every registered command. It can execute when it holds commands and all of them can.
    /// </summary>
    public class CompositeCommand : ICommand
    {
        private readonly List<ICommand> registeredCommands = new List<ICommand>();

        /// <summary>
        /// This stub holds handlers strongly, so a subscriber stays reachable until it
        /// unsubscribes. Prism keeps them by weak reference.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public IList<ICommand> RegisteredCommands
        {
            get { lock (registeredCommands) return registeredCommands.ToArray(); }
        }

        public virtual void RegisterCommand(ICommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");
            if (command == this)
                throw new ArgumentException("Cannot register a CompositeCommand in itself.");
            lock (registeredCommands)
            {
                if (registeredCommands.Contains(command))
                    throw new InvalidOperationException("Cannot register the same command twice in the same CompositeCommand.");
                registeredCommands.Add(command);
            }
            command.CanExecuteChanged += OnRegisteredCommandCanExecuteChanged;
            OnCanExecuteChanged();
        }

        public virtual void UnregisterCommand(ICommand command)
        {
            bool removed;
            lock (registeredCommands)
                removed = registeredCommands.Remove(command);
            if (removed)
            {
                command.CanExecuteChanged -= OnRegisteredCommandCanExecuteChanged;
                OnCanExecuteChanged();
            }
        }

        public virtual bool CanExecute(object parameter)
        {
            ICommand[] commands;
            lock (registeredCommands)
                commands = registeredCommands.ToArray();
            if (commands.Length == 0)
                return false;
            foreach (ICommand command in commands)
            {
                if (!command.CanExecute(parameter))
                    return false;
            }
            return true;
        }

        public virtual void Execute(object parameter)
        {
            ICommand[] commands;
            lock (registeredCommands)
                commands = registeredCommands.ToArray();
            foreach (ICommand command in commands)
                command.Execute(parameter);
        }

        protected virtual void OnCanExecuteChanged()
        {
            EventHandler handler = CanExecuteChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private void OnRegisteredCommandCanExecuteChanged(object sender, EventArgs e)
        {
            OnCanExecuteChanged();
        }
    }
}
