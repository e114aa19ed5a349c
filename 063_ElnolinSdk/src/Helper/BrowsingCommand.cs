namespace Elnolin.Sdk.Helper
{
    using System;
    using System.Threading;
    using System.Windows.Input;

    using Elnolin.Sdk.ViewModels;

    /// <summary>
    /// Implements the <see cref="ICommand"/> interface for browsing commands.
    /// </summary>
    public class BrowsingCommand : System.Windows.Threading.DispatcherObject, System.Windows.Input.ICommand
    {
        /// <summary>
        /// Indicates if the command can be executed in the current state.
        /// </summary>
        private bool canExecute;

        /// <summary>
        /// Determines the desired evaluation of the <see cref="CanExecuteCallback"/>-method.
        /// </summary>
        private CanExecuteEvaluation canExecuteEvaluationMode;

        /// <summary>
        /// Used to evaluate if at least one asynchronous evaluation is in progress.
        /// </summary>
        private int asyncExecuteEvaluationRequestCount;

        /// <summary>
        /// Provides access to the current selection. Used within <see cref="CanExecuteCallback"/>-method
        /// to evaluate whether the command can be executed against the current selection.
        /// </summary>
        private ISelectionProvider selectionProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowsingCommand"/> class.
        /// </summary>
        /// <param name="selectionProvider">The selection provider.</param>
        public BrowsingCommand(ISelectionProvider selectionProvider)
            : this(selectionProvider, CanExecuteEvaluation.Synchronous)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowsingCommand"/> class.
        /// </summary>
        /// <param name="selectionProvider">The current selection provider.</param>
        /// <param name="canExecuteEvaluation">Determines the desired evaluation of the <see cref="CanExecuteCallback"/>.</param>
        public BrowsingCommand(ISelectionProvider selectionProvider, CanExecuteEvaluation canExecuteEvaluation)
        {
            this.selectionProvider = selectionProvider;
            this.canExecuteEvaluationMode = canExecuteEvaluation;
        }

        /// <summary>
        /// Gets or sets a method to be called when the command is invoked.
        /// </summary>
        public Action<object> ExecuteCallback { get; set; }

        /// <summary>
        /// Gets or sets a method to be called when determining whether this command can execute in its current state.
        /// </summary>
        public Func<ISelectionProvider, bool> CanExecuteCallback
        {
            get
            {
                return this.canExecuteCallback;
            }

            set
            {
                this.canExecuteCallback = value;
                // Setting the callback evaluates it at once, so canExecute reflects the new rule
                // before the next selection change.
                this.EvaluateCanExecute();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the command executed in play 360 mode.
        /// </summary>
        public bool? IsPlay360 { get; set; }

        /// <summary>
        /// Returns a value indicating whether this-pointer can execute a command.
        /// </summary>
        /// <param name="parameter">A parameter; a boolean value sets <see cref="IsPlay360"/>.</param>
        /// <returns>True, if this-pointer can execute a command in its current state.</returns>
        public bool CanExecute(object parameter)
        {
            // A boolean parameter is stored as IsPlay360 on every call; only the first switch from
            // unset to true starts a re-evaluation in the configured mode, so later calls with true
            // do not queue more work.
            if (parameter != null && parameter.GetType() == typeof(bool))
            {
                bool? playon360 = this.IsPlay360;
                this.IsPlay360 = (bool)parameter;
                if (this.IsPlay360 == true && playon360 == null)
                {
                    EvaluateCanExecute();
                }
            }

            // With no subscribers the selection provider is not hooked, so canExecute would never
            // refresh; in synchronous mode it is evaluated here instead, while asynchronous mode
            // returns the last stored value.
            if (canExecuteChanged == null)
            {
                System.Diagnostics.Trace.Fail("Do not call browsing commands from code! Consider cleaning up your code and don't suppress this message.");

                // obsolete use ... let us evaluate for CanExecute() results - this is different from single call
                if (this.canExecuteEvaluationMode == CanExecuteEvaluation.Synchronous)
                {
                    // This throws if CanExecuteCallback has never been set, since the delegate is
                    // invoked without a null check.
                    this.InternalEvaluateCanExecute();
                }
            }

            return this.canExecute;
        }

        #region ICommand Member

        /// <summary>
        /// Occurs when changes occur that affect whether the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                // The selection provider is subscribed only when the first handler arrives, so a
                // command nobody listens to does not keep re-evaluating on every selection change.
                if (canExecuteChanged == null)
                {
                    selectionProvider.SelectionChanged += this.SelectionProviderSelectionChanged;
                }

                this.canExecuteChanged += value;
            }

            remove
            {
                this.canExecuteChanged -= value;
                // Unhooks from the selection provider once the last handler is gone; removing a
                // handler that was never added leaves the delegate unchanged and does not unhook.
                if (canExecuteChanged == null)
                {
                    selectionProvider.SelectionChanged -= this.SelectionProviderSelectionChanged;
                }
            }
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter">A parameter, passed on to <see cref="ExecuteCallback"/>.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void Execute(object parameter)
        {
            // Any exception thrown by the callback is traced and swallowed, so a failing command
            // never propagates to the caller of Execute.
            try
            {
                if (this.ExecuteCallback != null)
                {
                    this.ExecuteCallback(parameter);
                }
            }
            catch (Exception e)
            {
                Ellemex.Framework.MediaLibrary.Helper.MHStackTrace.Instance.Trace(e);
            }
        }

        #endregion

        #region internal

        /// <summary>
        /// The actual delegate containing the events.
        /// </summary>
        private event EventHandler canExecuteChanged;

        /// <summary>
        /// The callback, used to determine whether this-pointer can execute a command.
        /// </summary>
        private Func<ISelectionProvider, bool> canExecuteCallback;

        /// <summary>
        /// Handles selection changes of the selection provider.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void SelectionProviderSelectionChanged(object sender, EventArgs e)
        {
            EvaluateCanExecute();
        }

        /// <summary>
        /// Evaluates the <see cref="CanExecuteCallback"/>-method, using the desired evaluation method.
        /// </summary>
        private void EvaluateCanExecute()
        {
            if (this.canExecuteCallback != null)
            {
                if (this.canExecuteEvaluationMode == CanExecuteEvaluation.Synchronous)
                {
                    // The event is raised only when the result actually flipped, so unchanged
                    // selections cause no requery of bound controls.
                    if (this.InternalEvaluateCanExecute())
                    {
                        this.OnCanExecuteChanged();
                    }
                }
                else
                {
                    this.BeginEvaluateCanExecute();
                }
            }
        }

        /// <summary>
        /// Begins an asynchronous evaluation of the <see cref="CanExecuteCallback"/>, if there are no asynchronous evaluations
        /// in progress.
        /// </summary>
        private void BeginEvaluateCanExecute()
        {
            // Only the request that lifts the counter from 0 to 1 starts a thread; concurrent
            // requests just bump the counter and are picked up by the running loop.
            if (Interlocked.Increment(ref this.asyncExecuteEvaluationRequestCount) == 1)
            {
                // No asynchronous evaluation in progress. Create a new asynchronous evaluation-thread.
                Thread thread = new Thread(this.AsyncEvaluateCanExecute);
                // A background thread does not keep the process alive on shutdown, and the lower
                // priority keeps evaluation from competing with the UI thread.
                thread.Priority = ThreadPriority.BelowNormal;
                thread.IsBackground = true;
                thread.Start();
            }
        }

        /// <summary>
        /// Performs evaluation. In case canExecute has changed, it raises <see cref="CanExecuteChanged"/> event.
        /// After evaluation, it checks whether more asynchronous evaluation request occured, and if so, it performs
        /// another round of evaluation.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Evaluate")]
        private void AsyncEvaluateCanExecute()
        {
            do
            {
                // This runs on the worker thread, so CanExecuteCallback must tolerate being called
                // off the dispatcher thread.
                if (this.InternalEvaluateCanExecute())
                {
                    // CanExecute was updated. Raise CanExecuteChanged-event asynchronously.
                    this.Dispatcher.BeginInvoke(new Action(this.OnCanExecuteChanged));
                }
            }

            // As long as there were asynchronous evaluation requests ...
            while (Interlocked.Exchange(ref this.asyncExecuteEvaluationRequestCount, 0) > 1);

            // ... evaluate again.
        }

        /// <summary>
        /// Performs actual evaluation of the <see cref="CanExecuteCallback"/>-method.
        /// </summary>
        /// <returns>True, if can execute changed.</returns>
        private bool InternalEvaluateCanExecute()
        {
            // Returns whether the value flipped; the field is written without locking and may be
            // written by the worker thread and the caller thread.
            bool oldCanExecute = this.canExecute;
            this.canExecute = this.canExecuteCallback(this.selectionProvider);
            return oldCanExecute != this.canExecute;
        }

        /// <summary>
        /// Raises the <see cref="CanExecuteChanged"/>-event.
        /// </summary>
        private void OnCanExecuteChanged()
        {
            // Copies the delegate first so a handler removed between the null check and the call
            // cannot cause a null invocation.
            EventHandler invokeEvent = this.canExecuteChanged;
            if (invokeEvent != null)
            {
                invokeEvent(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
