/*
 * Combines several ICommands into one. Execute runs each registered command with the same
 * parameter, and CanExecute is true only when at least one command is registered and every one
 * agrees. Commands are stored by integer key. The composite listens to each command's
 * CanExecuteChanged, so a change in any child, or any registration change, re-raises the
 * composite's own event. When that event is raised off the UI thread, it is forwarded to the
 * Dispatcher captured at construction.
 */
using System;
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Windows;

namespace SelleVan.Common
{
    public class CompositeCommand : ICommand
    {
        /// <summary>
        /// This is null when no WPF Application exists at construction. CanExecuteChanged is then
        /// raised on whichever thread triggers it.
        /// </summary>
        private readonly Dispatcher dispatcher;
        private readonly Dictionary<int, ICommand> registeredCommands = new Dictionary<int, ICommand>(3);

        public CompositeCommand()
        {
            if (Application.Current != null)
            {
                this.dispatcher = Application.Current.Dispatcher;
            }
        }

        public virtual void RegisterCommand(int key, ICommand command)
        {
            // An existing key is left untouched: a second command registered under the same key is
            // silently ignored, and the first command stays subscribed.
            if (!this.registeredCommands.ContainsKey(key))
            {
                this.registeredCommands.Add(key, command);
                command.CanExecuteChanged += this.RegisteredCommand_CanExecuteChanged;
                this.OnCanExecuteChanged();
            }
        }

        public virtual void RegisterOnlyCommand(int key, ICommand command)
        {
            // Every key is cleared first, so afterwards exactly this command is registered, even
            // when its key was already taken.
            UnregisterAllCommand();
            this.RegisterCommand(key, command);
        }

        /// <summary>
        /// 取消所有注册Command
        /// </summary>
        public virtual void UnregisterAllCommand()
        {
            // The keys are copied into a list because UnregisterCommand removes entries, and
            // removing from the dictionary while enumerating its live Keys collection would throw.
            foreach (int key in new List<int>(this.registeredCommands.Keys))
            {
                UnregisterCommand(key);
            }
        }

        public virtual void UnregisterCommand(int key)
        {
            if (!this.registeredCommands.ContainsKey(key))
            {
                return;
            }

            ICommand cmd = this.registeredCommands[key];
            this.registeredCommands.Remove(key);
            cmd.CanExecuteChanged -= this.RegisteredCommand_CanExecuteChanged;
            // The event is raised once per removed key, so UnregisterAllCommand on three commands
            // raises three notifications.
            this.OnCanExecuteChanged();
        }

        private void RegisteredCommand_CanExecuteChanged(object sender, EventArgs e)
        {
            this.OnCanExecuteChanged();
        }

        public virtual bool CanExecute(object parameter)
        {
            // With nothing registered, or with ShouldExecute rejecting every command, this stays
            // false, so an empty composite is disabled. The first child that refuses returns false
            // at once.
            bool hasEnabledCommandsThatShouldBeExecuted = false;
            foreach (ICommand command in this.registeredCommands.Values)
            {
                if (this.ShouldExecute(command))
                {
                    if (!command.CanExecute(parameter))
                        return false;

                    hasEnabledCommandsThatShouldBeExecuted = true;
                }
            }

            return hasEnabledCommandsThatShouldBeExecuted;
        }

        public event EventHandler CanExecuteChanged
        {
            add { _event.Add(value); }
            remove { _event.Remove(value); }
        }

        private WeakEvent<EventHandler> _event = new WeakEvent<EventHandler>();
        private void RaiseCanExecuteEvent()
        {
            _event.Raise(this, EventArgs.Empty);
        }

        public virtual void Execute(object parameter)
        {
            // The values are snapshotted, so a child that registers or unregisters commands while
            // executing does not disturb the iteration. Commands removed mid-run still execute
            // from the snapshot.
            Queue<ICommand> queue = new Queue<ICommand>(this.registeredCommands.Values);
            while (queue.Count > 0)
            {
                ICommand command = queue.Dequeue();
                if (this.ShouldExecute(command))
                {
                    command.Execute(parameter);
                }
            }
        }

        /// <summary>
        /// A hook for subclasses to skip commands in both CanExecute and Execute. The default
        /// includes every command.
        /// </summary>
        protected virtual bool ShouldExecute(ICommand command)
        {
            return true;
        }

        protected virtual void OnCanExecuteChanged()
        {
            if (this.dispatcher != null && !this.dispatcher.CheckAccess())
            {
                // Re-enters this method on the UI thread, where CheckAccess succeeds and the event
                // is raised. BeginInvoke does not wait, so the caller returns before any handler
                // runs.
                this.dispatcher.BeginInvoke(DispatcherPriority.Normal, new EmptyAction(this.OnCanExecuteChanged));
            }
            else
            {
                this.RaiseCanExecuteEvent();
            }
        }

        /// <summary>
        /// A public entry point that lets outside code, such as ContextMenuHelper, make bound
        /// controls query CanExecute again.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            this.OnCanExecuteChanged();
        }
    }
}
