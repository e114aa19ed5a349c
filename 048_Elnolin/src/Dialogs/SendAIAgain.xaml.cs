/*
 * Shows the progress of a send operation run by EllemexAITaskManager and offers follow-up actions
 * once it ends. Its dependency properties are bound from XAML against the window itself, and
 * outside code updates them through the properties or through SetState. The commands either cancel
 * the running task, close the dialog, queue a retry after closing, or launch the companion
 * application and close.
 */
namespace Elnolin.Dialogs
{
    using System.Windows;
    using System.Windows.Input;
    using Ellemex.Framework.UXLibrary.Controls;
    using Ellemex.Library;
    using Elnolin.Helper;
    using Elnolin.Sdk.Controls;
    using Elnolin.Sdk.Core;
    using Elnolin.Sdk.Helper;

    /// <summary>
    /// Interaction logic for SendtoEllemexAIProgressDialog.xaml
    /// </summary>
    public partial class SendtoEllemexAIProgressDialog : ToolWindow
    {
        /// <summary>
        /// Once set by CancelCommand it stays true for the life of the dialog, which disables
        /// further cancel requests.
        /// </summary>
        private bool isCanceling = false;
        /// <summary>
        /// Example: if App.AppId casts to 7, this yields "--ns-arguments={'type':'open',
        /// 'page':'update','appid':'7'}", with the outer double quotes included so the value passes
        /// as a single argument.
        /// </summary>
        private string EllemexStartArguments
        {
            get
            {
                return "\"--ns-arguments={'type':'open', 'page':'update'," +
                              "'appid':'"
                              + ((int)App.AppId)
                              + "'}\"";
            }
        }
        /// <summary>
        /// The dependency object field represents progress.
        /// </summary>
        public static readonly DependencyProperty ProgressProperty = DependencyProperty.Register("Progress", typeof(int), typeof(SendtoEllemexAIProgressDialog));
        /// <summary>
        /// Registered without metadata, so each property starts at its type default (null for
        /// strings, 0 for Progress) until it is set.
        /// </summary>
        public static readonly DependencyProperty ProgressStringProperty = DependencyProperty.Register("ProgressString", typeof(string), typeof(SendtoEllemexAIProgressDialog));
        public static readonly DependencyProperty CurrentItemStringProperty = DependencyProperty.Register("CurrentItemString", typeof(string), typeof(SendtoEllemexAIProgressDialog));

        public static readonly DependencyProperty IsSucceededProperty = DependencyProperty.Register("IsSucceeded", typeof(bool), typeof(SendtoEllemexAIProgressDialog));
        public static readonly DependencyProperty UIStatusProperty = DependencyProperty.Register("UIStatus", typeof(Status), typeof(SendtoEllemexAIProgressDialog));

        public static readonly DependencyProperty ResultMessageProperty = DependencyProperty.Register("ResultMessage", typeof(string), typeof(SendtoEllemexAIProgressDialog));
        /// <summary>
        /// Gets or sets Progress.
        /// </summary>
        public int Progress
        {
            get { return (int)base.GetValue(ProgressProperty); }
            set { base.SetValue(ProgressProperty, value); }
        }

        public string ProgressString
        {
            get { return (string)base.GetValue(ProgressStringProperty); }
            set { base.SetValue(ProgressStringProperty, value); }
        }

        public string CurrentItemString
        {
            get { return (string)base.GetValue(CurrentItemStringProperty); }
            set { base.SetValue(CurrentItemStringProperty, value); }
        }


        public bool IsSucceeded
        {
            get { return (bool)base.GetValue(IsSucceededProperty); }
            set { base.SetValue(IsSucceededProperty, value); }
        }

        public Status UIStatus
        {
            get { return (Status)base.GetValue(UIStatusProperty); }
            set { base.SetValue(UIStatusProperty, value); }
        }

        public string ResultMessage
        {
            get { return (string)base.GetValue(ResultMessageProperty); }
            set { base.SetValue(ResultMessageProperty, value); }
        }
        /// <summary>
        /// Initializes a new instance of the SendtoEllemexAIProgressDialog class.
        /// </summary>
        public SendtoEllemexAIProgressDialog()
        {
            // DataContext and starting values are set before InitializeComponent, so XAML bindings
            // resolve against this window and begin with IsSucceeded true and UIStatus NotStart.
            this.DataContext = this;
            this.IsSucceeded = true;
            this.UIStatus = Status.NotStart;
            InitializeComponent();
        }

        /// <summary>
        /// Sets the outcome fields together, so bindings that depend on status and message update
        /// from one call.
        /// </summary>
        public void SetState(bool isSucceeded, Status status, string message)
        {
            this.IsSucceeded = isSucceeded;
            this.UIStatus = status;
            this.ResultMessage = message;
        }


        /// <summary>
        /// Gets the command to execute when cancelling the running operation.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) =>
                    {
                        // Cancel is allowed only once, because isCanceling is never reset.
                        return !this.isCanceling;
                    },
                    ExecuteCallback = (a) =>
                    {
                        // The flag is set before calling Cancel, and the dialog stays open,
                        // presumably to show the outcome.
                        this.isCanceling = true;
                        EllemexAITaskManager.Instance.Cancel();
                    }
                };
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) =>
                    {
                        return true;
                    },
                    ExecuteCallback = (a) =>
                    {
                        this.Close();
                    }
                };
            }
        }


        public ICommand TryAgainCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) =>
                    {
                        return true;
                    },
                    ExecuteCallback = (a) =>
                    {
                        // The retry is queued through BeginInvoke, so it runs on the dispatcher
                        // after this handler returns and the dialog has closed.
                        App.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                        {
                            EllemexAITaskManager.Instance.TryAgain();
                        }));

                        this.Close();
                    }
                };
            }
        }


        public ICommand UnauthorizedCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) =>
                    {
                        return true;
                    },
                    ExecuteCallback = (a) =>
                    {
                        // Launches the companion application without arguments, then closes.
                        SolutionExplorerHelper.LaunchEllemexStart();
                        this.Close();
                    }
                };
            }
        }

        public ICommand UpdateAppCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) =>
                    {
                        return true;
                    },
                    ExecuteCallback = (a) =>
                    {
                        // Passes the update-page arguments from EllemexStartArguments, then closes
                        // the dialog.
                        SolutionExplorerHelper.LaunchEllemexStart2(EllemexStartArguments);
                        this.Close();
                    }
                };
            }
        }
    }
}
