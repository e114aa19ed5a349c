using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Threading;

namespace DorleRex.Helper
{
  /// <summary>
  /// The <see cref="CompositeCommand"/> composites zero or more <see cref="ICommand"/> instances into a composite command.
  /// </summary>
  public class CompositeCommand : ICommand
  {
    private readonly Dispatcher dispatcher;
    /// <summary>
    /// Keys identify registrations; a second registration under a key already in use is silently
    /// ignored.
    /// </summary>
    private readonly Dictionary<int, ICommand> registeredCommands = new Dictionary<int, ICommand>(3);

    /// <summary>
    /// Subscribers are held through a weak event, so a UI element bound to this command is not kept
    /// alive by it.
    /// </summary>
    WeakEvent<EventHandler> _event = new WeakEvent<EventHandler>();

    /// <summary>
    /// Initializes a new instance of the <see cref="CompositeCommand"/> class.
    /// </summary>
    public CompositeCommand()
    {
      // Without an application, as in tests, events are raised on the calling thread.
      if (System.Windows.Application.Current != null) {
        this.dispatcher = System.Windows.Application.Current.Dispatcher;
      }
    }

    /// <summary>
    /// Registers a command with the CompositeCommand.
    /// A registered command's CanExecuteChanged event will be
    /// subscribed to. When any registered command's CanExecuteChanged
    /// event is raised, this command's CanExecuteChanged event will be raised.
    /// </summary>
    /// <param name="command">The command to register.</param>
    public virtual void RegisterCommand(int key, ICommand command)
    {
      if (!this.registeredCommands.ContainsKey(key)) {
        this.registeredCommands.Add(key, command);
        command.CanExecuteChanged += this.RegisteredCommand_CanExecuteChanged;
        this.OnCanExecuteChanged();
      }
    }

    /// <summary>
    /// Registers the only command with the CompositeCommand.
    /// </summary>
    /// <param name="command">The command to register.</param>
    public virtual void RegisterOnlyCommand(int key, ICommand command)
    {
      // Every old command is unsubscribed before the new one is added, so each step raises
      // CanExecuteChanged.
      UnregisterAllCommand();
      RegisterCommand(key, command);
    }

    public virtual void UnregisterAllCommand()
    {
      // The keys are copied because UnregisterCommand removes them from the dictionary while the
      // loop runs.
      foreach(int key in new List<int>(registeredCommands.Keys)) {
        UnregisterCommand(key);
      }
    }

    public virtual void UnregisterCommand(int key)
    {
      if (!this.registeredCommands.ContainsKey(key)) {
        return;
      }

      ICommand command = this.registeredCommands[key];
      this.registeredCommands.Remove(key);
      command.CanExecuteChanged -= this.RegisteredCommand_CanExecuteChanged;
      this.OnCanExecuteChanged();
    }

    private void RegisteredCommand_CanExecuteChanged(object sender, EventArgs e)
    {
      this.OnCanExecuteChanged();
    }

    /// <summary>
    /// Evaluates if the composite command can execute. The composite command can only
    /// execute, if all registered children return true for their CanExecute methods.
    /// </summary>
    /// <param name="parameter">
    /// Data used by the command.
    /// If the command does not require data to be passed, this object can be set to <see langword="null" />.
    /// </param>
    /// <returns>
    /// True if all of the commands return true for their CanExecute methods and there is at least one 
    /// registered command, otherwise false.
    /// </returns>
    public virtual bool CanExecute(object parameter)
    {
      bool hasEnabledCommandsThatShouldBeExecuted = false;

      // An empty composite, or one whose children are all skipped by ShouldExecute, cannot
      // execute.
      foreach (ICommand command in this.registeredCommands.Values) {
        if (this.ShouldExecute(command)) {
          if (!command.CanExecute(parameter)) {
            return false;
          }

          hasEnabledCommandsThatShouldBeExecuted = true;
        }
      }
      return hasEnabledCommandsThatShouldBeExecuted;
    }

    /// <summary>
    /// Occurs when any of the registered commands raise <see cref="CanExecuteChanged" />.
    /// </summary>
    public event EventHandler CanExecuteChanged {
      add { _event.Add(value); }
      remove { _event.Remove(value); }
    }

    void RaiseCanExecuteEvent()
    {
      _event.Raise(this, EventArgs.Empty);
    }


    /// <summary>
    /// Executes the command.
    /// To determine if the command can be executed, use the <see cref="CanExecute"/> method.
    /// </summary>
    /// <param name="parameter">
    /// Data used by the command.
    /// If the command does not require data to be passed, this object can be set to <see langword="null" />.
    /// </param>
    public virtual void Execute(object parameter)
    {
      // Create a shallow copy of the list of registered commands.
      Queue<ICommand> commands = new Queue<ICommand>(this.registeredCommands.Values);
      while (commands.Count > 0) {
        ICommand command = commands.Dequeue();
        if (this.ShouldExecute(command)) {
          command.Execute(parameter);
        }
      }
    }

    /// <summary>
    /// Determines whether a particular child command should execute or not.
    /// </summary>
    /// <param name="command">The command to evaluate for execution.</param>
    /// <returns>
    /// <see langword="true" /> if <paramref name="command"/> should execute, otherwise <see langword="false" />.
    /// </returns>
    protected virtual bool ShouldExecute(ICommand command)
    {
      return true;
    }

    /// <summary>
    /// Raises the <see cref="CanExecuteChanged"/> event when the <see cref="ICommand.CanExecuteChanged"/> event
    /// of a registered command is raised.
    /// </summary>
    protected virtual void OnCanExecuteChanged()
    {
      // Calls from a worker thread are re-posted so handlers always run on the UI thread.
      if(this.dispatcher != null && !this.dispatcher.CheckAccess()) {
        this.dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new EmptyAction(this.OnCanExecuteChanged));
      }
      else {
        RaiseCanExecuteEvent();
      }
    }

    public void RaiseCanExecuteChanged()
    {
      OnCanExecuteChanged();
    }
  }
}
