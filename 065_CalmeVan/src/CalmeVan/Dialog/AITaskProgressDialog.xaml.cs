/*
 * Drives a progress window through a chain of image-preparation steps before handing tasks to an
 * AI executer, using one state object per Status. Setting UIStatus looks up the matching state in
 * a dictionary that InitStates fills once, makes it CurrentState and awaits its HandleAsync with
 * the dialog as context. Status.End has no entry, so setting it closes the window instead. The
 * states share data only through the dialog's public properties: LocalImagePath is the input,
 * ImageFormatedConvertedPath holds a file still too large, LocalImageToUpload marks a file ready
 * to send, and FailedStateParameters carries a message from PrepareState to the failure states.
 * States that wait for the user expose RunNextAsync, and the bound commands write its returned
 * Status back into UIStatus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CalmeVan.Account;
using CalmeVan.Dialog.AITaskProgressDialogHelper;
using CalmeVan.helper;
using CalmeVan.Models;
using CymeLix.NET.AI.Executer;
using CymeLix.NET.Utils;

namespace CalmeVan.Dialog
{
    /// <summary>
    /// Interaction logic for AITaskProgressDialog.xaml
    /// </summary>
    public partial class AITaskProgressDialog : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Chooses where AppendContent writes: true appends to the on-window txt text and enables
        /// the Ctrl+L test panel, false sends messages to the trace log.
        /// </summary>
        private bool _isDebugModel = false;

        /// <summary>
        /// The window is its own DataContext, so the XAML binds directly to the properties below.
        /// The application's main window becomes the owner when one exists.
        /// </summary>
        public AITaskProgressDialog()
        {
            InitializeComponent();
            this.DataContext = this;
            Owner = Application.Current?.MainWindow;
        }

        /// <summary>
        /// Tasks must be stored before InitStates runs, because the running state receives the list
        /// when it is constructed there.
        /// </summary>
        public AITaskProgressDialog(List<UIAITask> tasks, string localImagePath) : this()
        {
            this._tasks = tasks;
            LocalImagePath = localImagePath;

            InitStates();
        }

        /// <summary>
        /// Entering Prepare starts the whole state chain as soon as the window appears.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            UIStatus = Status.Prepare;
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // The dictionary holds one instance per Status, so this loop disposes each state
            // exactly once.
            foreach (var item in _states.Values)
            {
                item.Dispose();
            }
        }

        private void TitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove is only called while the left button is held, since WPF's DragMove throws
            // when that button is up.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Pixel bounds used in three places: ConvertImageFormatState checks against them to decide
        /// whether compression is needed, the compressor receives them, and they fill the
        /// confirm-compression message.
        /// </summary>
        public int MAX_WIDTH_PIXELS = 4095;
        public int MAX_HEIGH_PIXELS = 4095;

        private Status _uiStatus;
        public Status UIStatus
        {
            get { return _uiStatus; }
            set
            {
                // Only a change runs a state, so assigning the current status again does nothing.
                // For example, OnRun setting Prepare while already in Prepare does not restart the
                // chain.
                if (_uiStatus != value)

                {
                    _uiStatus = value;
                    OnPropertyChanged(nameof(UIStatus));
                    // RunStateAsync is started without awaiting, so the setter returns at the
                    // state's first await while that state's work continues.
                    RunStateAsync(_uiStatus);

                    // End has no registered state, so RunStateAsync does nothing for it and the
                    // window is closed here instead.
                    if (_uiStatus == Status.End)
                    {
                        Close();
                    }
                }
            }
        }

        private State _currentState;

        public State CurrentState
        {
            get { return _currentState; }
            set
            {
                _currentState = value;
                OnPropertyChanged(nameof(CurrentState));
            }
        }

        /// <summary>
        /// Carries a failure message from PrepareState to FailedState and its subclasses. When the
        /// message is empty, each failure state keeps its own text.
        /// </summary>
        public FailedStateParameters FailedStateParameters { get; set; } = new FailedStateParameters();

        private string _localImagePath;

        public string LocalImagePath
        {
            get { return _localImagePath; }
            set
            {
                _localImagePath = value;
                OnPropertyChanged(nameof(LocalImagePath));
            }
        }

        /// <summary>
        /// Set when the image is still larger than the pixel bounds after format handling;
        /// CompressionState reads it as its source.
        /// </summary>
        public string ImageFormatedConvertedPath { get; set; }
        /// <summary>
        /// A non-empty value means a file is ready to send, and both image states then skip their
        /// work and go straight to RunningAIExecuter.
        /// </summary>
        public string LocalImageToUpload { get; set; }
        public ImageExecutionResult ImageExecutionResult { get; set; }

        public string ActionTag { get; set; } = "AI_";

        private bool _inProgress;

        public bool InProgress
        {
            get { return _inProgress; }
            set
            {
                _inProgress = value;
                OnPropertyChanged(nameof(InProgress));
            }
        }

        private bool _taskSuccessful = true;
        public bool TaskSuccessful
        {
            get => _taskSuccessful;
            set
            {
                _taskSuccessful = value;
                OnPropertyChanged(nameof(TaskSuccessful));
            }
        }

        private string _statusInfo = string.Empty;

        public string StatusInfo
        {
            get { return _statusInfo; }
            set
            {
                _statusInfo = value;
                OnPropertyChanged(nameof(StatusInfo));
            }
        }

        private string _stateMainNotice = string.Empty;

        public string StateMainNotice
        {
            get { return _stateMainNotice; }
            set
            {
                _stateMainNotice = value;
                OnPropertyChanged(nameof(StateMainNotice));
            }
        }

        private bool _showTestPanel;

        public bool ShowTestPanel
        {
            get { return _showTestPanel; }
            set
            {
                _showTestPanel = value;
                OnPropertyChanged(nameof(ShowTestPanel));
            }
        }

        private bool _isCancelAvailable = true;

        public bool IsCancelAvailable
        {
            get { return _isCancelAvailable; }
            set
            {
                _isCancelAvailable = value;
                OnPropertyChanged(nameof(IsCancelAvailable));
            }
        }

        /// <summary>
        /// Maps each Status to its single state object. Statuses without an entry, such as End,
        /// make RunStateAsync return without running anything.
        /// </summary>
        private IDictionary<Status, State> _states = new Dictionary<Status, State>();

        /// <summary>
        /// Each command property builds a new GenericCommand on every read, and every one of them
        /// reports that it can always execute.
        /// </summary>
        public ICommand CancelCommand => new GenericCommand()
        {
            CanExecuteCallback = (a) => { return true; },
            ExecuteCallback = OnCancel,
        };

        public ICommand RunCommand => new GenericCommand()
        {
            CanExecuteCallback = (a) => { return true; },
            ExecuteCallback = OnRun,
        };

        public ICommand CloseCommand => new GenericCommand()
        {
            CanExecuteCallback = (a) => { return true; },
            ExecuteCallback = (obj) => { Close(); },
        };

        /// <summary>
        /// Advances a waiting state by writing the Status its RunNextAsync returns back into
        /// UIStatus.
        /// </summary>
        public ICommand RunCurrentStateNextCommand => new GenericCommand()
        {
            CanExecuteCallback = (a) => { return true; },
            ExecuteCallback = OnRunCurrentStateNextAsync,
        };

        /// <summary>
        /// Runs the current state's next step and then shuts down the application once that step
        /// has finished.
        /// </summary>
        public ICommand UpdateAppCommand => new GenericCommand()
        {
            CanExecuteCallback = (a) => { return true; },
            ExecuteCallback = OnUpdateAppCommandAsync,
        };

        private double _progress;

        public double Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                OnPropertyChanged(nameof(Progress));
            }
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so this must run only once per dialog. Each
        /// Status then maps to one instance for the dialog's lifetime.
        /// </summary>
        private void InitStates()
        {
            _states.Add(Status.Prepare, new PrepareState());
            _states.Add(Status.ConvertImageFormat, new ConvertImageFormatState());
            _states.Add(Status.ConfirmCompression, new ConfirmCompressionState());
            _states.Add(Status.Compression, new CompressionState());
            // The running state is the only one given the dialog and task list at construction;
            // the others get the dialog only through their method arguments.
            _states.Add(Status.RunningAIExecuter, new RunningAIExecuterState(this, _tasks));
            _states.Add(Status.AIExecuterFailed, new AIExecuterFailedState());
            _states.Add(Status.UploadFailed, new UploadFailedState());
            _states.Add(Status.DownloadFailed, new DownloadFailedState());
            _states.Add(Status.Failed, new FailedState());
            _states.Add(Status.Successful, new SuccessfulState());
            _states.Add(Status.NoEnoughCredits, new NoEnoughCreditsState());
            _states.Add(Status.Unauthorized, new UnauthorizedState());
            _states.Add(Status.WaitingForLogin, new WaitingForLoginState());
            _states.Add(Status.APIDeprecated, new APIDeprecatedState());
            _states.Add(Status.ServerBusyPaid, new ServerBusyPaidState());
        }

        /// <summary>
        /// Does nothing when no state has run yet. Otherwise the awaited result re-enters the
        /// UIStatus setter, which runs the next state or closes the window on End.
        /// </summary>
        private async void OnRunCurrentStateNextAsync(object obj)
        {
            if (CurrentState.IsNull())
            {
                return;
            }

            UIStatus = await CurrentState.RunNextAsync(this);
        }

        private async void OnUpdateAppCommandAsync(object obj)
        {
            if (CurrentState.IsNull())
            {
                return;
            }

            UIStatus = await CurrentState.RunNextAsync(this);
            // Shutdown runs only after RunNextAsync completes, so work the state starts there,
            // such as launching a helper process, begins before the application exits.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// The state becomes current before HandleAsync is awaited, so bindings to CurrentState
        /// update before the state's own work begins.
        /// </summary>
        private async Task<bool> RunStateAsync(Status status)
        {
            if (_states.TryGetValue(status, out var state) == false)
            {
                return await Task.FromResult(false);
            }

            CurrentState = state;
            await CurrentState.HandleAsync(this);

            return await Task.FromResult(false);
        }

        private void OnRun(object obj)
        {
            // Restarts from Prepare, which only has an effect when the status is currently
            // something else.
            UIStatus = Status.Prepare;
        }

        private async void OnCancel(object obj)
        {
            // Cancellation is delegated to whichever state is active.
            await CurrentState?.RunCancelAsync(this);
        }

        private List<UIAITask> _tasks;

        public void AppendContent(string content)
        {
            // Does nothing until the txt element exists. In debug mode the text is appended
            // through Dispatcher.BeginInvoke, so worker threads may call this method. The first
            // message is written without a leading newline, and later ones are separated by one.
            if (txt is null)
            {
                return;
            }

            if (_isDebugModel)
            {
                Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    if (string.IsNullOrEmpty(txt.Text))
                    {
                        txt.Text = content;
                    }
                    else
                    {
                        txt.Text += Environment.NewLine + content;
                    }
                }));
            }
            else
            {
                MHStackTrace.Instance.TraceMessage(content);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises one PropertyChanged event for each name passed, in order; with no subscribers
        /// nothing is raised.
        /// </summary>
        private void OnPropertyChanged(params string[] properties)
        {
            if (null != PropertyChanged)
            {
                for (int i = 0; i < properties.Length; ++i)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(properties[i]));
                }
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Modifiers must equal Control exactly, so Ctrl+Shift+L does not toggle the panel. The
            // panel toggles only in debug mode.
            if ((Keyboard.Modifiers == ModifierKeys.Control) && e.Key == Key.L && _isDebugModel)
            {
                ShowTestPanel = !ShowTestPanel;
            }
        }
    }
}

namespace CalmeVan.Dialog.AITaskProgressDialogHelper
{
    /// <summary>
    /// Shows an element only when the bound Status name equals the converter parameter, ignoring
    /// case. For example, Status.Failed with parameter "failed" gives Visible, while an unset value
    /// or a missing parameter gives Collapsed.
    /// </summary>
    public sealed class AIProgtressStatusConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == DependencyProperty.UnsetValue || parameter == null)
            {
                return Visibility.Collapsed;
            }

            return (string.Compare(((Status)value).ToString().ToLower(), parameter.ToString().ToLower()) == 0 ? Visibility.Visible : Visibility.Collapsed);
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new System.NotSupportedException();
        }
    }

    /// <summary>
    /// A mutable holder shared through the dialog. Reset returns the message to empty, which
    /// FailedState treats as no override.
    /// </summary>
    public class FailedStateParameters
    {
        public string FailedMessage { get; set; } = string.Empty;

        public void Reset()
        {
            FailedMessage = string.Empty;
        }
    }

    public class AIExecuterFailedState : FailedState
    {
        public override Status Status => Status.AIExecuterFailed;

        /// <summary>
        /// This default text can still be replaced by a non-empty
        /// FailedStateParameters.FailedMessage through the inherited UpdateUIBeforeHandle.
        /// </summary>
        public AIExecuterFailedState()
        {
            Message = CalmeVan.Resources.StringLoader.LoadString("IDS_PROCESS_IMAGE_FAILED");
        }
    }

    public class APIDeprecatedState : FailedState
    {
        public override Status Status => Status.APIDeprecated;

        public APIDeprecatedState()
        {
            Message = CalmeVan.Resources.StringLoader.LoadString("IDS_AI_SERVICES_UPDATE");
        }

        /// <summary>
        /// Launches the helper with its arguments on a thread-pool thread and returns End, which
        /// closes the dialog. The update command then shuts the application down.
        /// </summary>
        public override async Task<Status> RunNextAsync(AITaskProgressDialog context)
        {
            return await Task.Run(() =>
            {
                CalmeVanHelper.LaunchEllemexStart(CalmeVanHelper.EllemexStartArguments);
                return Status.End;
            });
        }
    }

    public class CompressionState : InProgressState
    {
        public override Status Status => Status.Compression;

        /// <summary>
        /// Reached after the user confirms compression. If a file is already ready, this returns
        /// RunningAIExecuter at once; otherwise it compresses ImageFormatedConvertedPath into a new
        /// uniquely named temp file in the local app-data folder. Any other outcome, including a
        /// missing source path or a failed compression, ends in Failed.
        /// </summary>
        protected override async Task<Status> ExecuteAsync(AITaskProgressDialog context)
        {
            return await Task.Run(() =>
            {
                if (!string.IsNullOrEmpty(context.LocalImageToUpload))
                {
                    return Status.RunningAIExecuter;
                }

                if (!string.IsNullOrEmpty(context.ImageFormatedConvertedPath))
                {
                    string compressedImagePath = System.IO.Path.Combine(CalmeVan.Properties.CommonSettings.EllemexLocalAppDataFolder, $"temp-{Guid.NewGuid()}{System.IO.Path.GetExtension(context.ImageFormatedConvertedPath)}");
                    var imageFormat = Utility.GetImageFormatByExtension(System.IO.Path.GetExtension(context.ImageFormatedConvertedPath));
                    // Only JPEG and PNG are kept as the compression format; the temp file name
                    // keeps the source extension either way.
                    if (imageFormat != System.Drawing.Imaging.ImageFormat.Jpeg && imageFormat != System.Drawing.Imaging.ImageFormat.Png)
                    {
                        //default is JPEG
                        imageFormat = System.Drawing.Imaging.ImageFormat.Jpeg;
                    }

                    if (Utility.CompressImage(imageFormat, context.ImageFormatedConvertedPath, compressedImagePath, context.MAX_WIDTH_PIXELS, context.MAX_HEIGH_PIXELS))
                    {
                        // Recording the result here makes a later pass through either image state
                        // skip straight to RunningAIExecuter.
                        context.LocalImageToUpload = compressedImagePath;
                        return Status.RunningAIExecuter;
                    }
                }

                return Status.Failed;
            });
        }

        public CompressionState()
        {
        }
    }

    public class ConfirmCompressionState : NoneInProgressState
    {
        public override Status Status => Status.ConfirmCompression;

        public ConfirmCompressionState()
        {
            Message = CalmeVan.Resources.StringLoader.LoadString("IDS_AI_IMAGE_SIZE_MAX_CONSTRAINT_IN_PX");
        }

        protected override void UpdateUIBeforeHandle(AITaskProgressDialog context)
        {
            // The message is rebuilt on each entry because the bounds are public fields. With the
            // defaults, the placeholder becomes "4095 * 4095".
            this.Message = CalmeVan.Resources.StringLoader.LoadString("IDS_AI_IMAGE_SIZE_MAX_CONSTRAINT_IN_PX").Replace("[PRODUCT_WIDTH_HEIGHT]", $"{context.MAX_WIDTH_PIXELS} * {context.MAX_HEIGH_PIXELS}");
            base.UpdateUIBeforeHandle(context);
        }

        public override async Task<Status> RunNextAsync(AITaskProgressDialog context)
        {
            // Moving on happens only when the next-step command writes the returned Compression
            // into UIStatus.
            return await Task.FromResult(Status.Compression);
        }
    }

    public class ConvertImageFormatState : InProgressState
    {
        public override Status Status => Status.ConvertImageFormat;

        public ConvertImageFormatState()
        {
        }

        protected override async Task<Status> ExecuteAsync(AITaskProgressDialog context)
        {
            return await Task.Run(() =>
            {
                if (!string.IsNullOrEmpty(context.LocalImageToUpload))
                {
                    return Status.RunningAIExecuter;
                }

                // Starts as true, so a failure to read the format still leads to a conversion
                // attempt; only a readable JPEG or PNG skips conversion.
                bool isFormatConversionRequired = true;
                try
                {
                    var inputImageFormat = Utility.GetImageFormat(context.LocalImagePath);
                    if (inputImageFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg) || inputImageFormat.Equals(System.Drawing.Imaging.ImageFormat.Png))
                    {
                        isFormatConversionRequired = false;
                    }
                }
                catch (Exception e)
                {
                    MHStackTrace.Instance.Trace(e);
                }

                string outputImagePath = null;
                try
                {
                    if (isFormatConversionRequired)
                    {
                        MainWindow mainWindow = null;
                        // The main window is read on the UI thread because this code runs on a
                        // thread-pool thread.
                        Application.Current.Dispatcher.Invoke(() => { mainWindow = Application.Current.MainWindow as MainWindow; });
                        if (mainWindow != null)
                        {
                            outputImagePath = System.IO.Path.Combine(CalmeVan.Properties.CommonSettings.EllemexLocalAppDataFolder, $"temp-{Guid.NewGuid()}.png");
                            // The upload path is pointed at the conversion target first and is
                            // overwritten below once the bitmap loads.
                            context.LocalImageToUpload = outputImagePath;
                            mainWindow.ConvertImageFormat(context.LocalImagePath, context.LocalImageToUpload);
                        }
                    }
                }
                catch (Exception e)
                {
                    MHStackTrace.Instance.Trace(e);
                }

                // Without a conversion output, the original file is the one measured and used.
                context.ImageFormatedConvertedPath = outputImagePath ?? context.LocalImagePath;

                // With the default bounds, a 2000 by 1500 JPEG becomes the upload file directly
                // and goes to RunningAIExecuter. A 5000 by 3000 JPEG fails the check and leads to
                // ConfirmCompression with ImageFormatedConvertedPath still set. An exception from
                // loading the bitmap is not caught in this method.
                using (var bitmap = new System.Drawing.Bitmap(context.ImageFormatedConvertedPath))
                {
                    if (bitmap.Width <= context.MAX_WIDTH_PIXELS && bitmap.Height <= context.MAX_HEIGH_PIXELS)
                    {
                        context.LocalImageToUpload = context.ImageFormatedConvertedPath;
                        // Clearing the converted path records that no compression source remains.
                        context.ImageFormatedConvertedPath = null;
                        return Status.RunningAIExecuter;
                    }
                }

                // Nothing is ready for upload yet, so compression runs on the oversized file.
                context.LocalImageToUpload = null;
                return Status.ConfirmCompression;
            });
        }
    }

    public class DownloadFailedState : FailedState
    {
        public override Status Status => Status.DownloadFailed;

        public DownloadFailedState()
        {
            Message = CalmeVan.Resources.StringLoader.LoadString("IDS_DOWNLOAD_IMAGE_FAILED");
        }
    }

    public class FailedState : NoneInProgressState
    {
        public override Status Status => Status.Failed;

        public FailedState()
        {

        }

        protected override void UpdateUIBeforeHandle(AITaskProgressDialog context)
        {
            // A non-empty shared message replaces this state's Message before the UI is updated,
            // and the replacement stays in Message for later entries of the same state.
            if (!string.IsNullOrEmpty(context.FailedStateParameters.FailedMessage))
            {
                Message = context.FailedStateParameters.FailedMessage;
            }

            base.UpdateUIBeforeHandle(context);
        }
    }

    /// <summary>
    /// Base for states that do work. Every subclass shown here overrides the Status reported by
    /// this base.
    /// </summary>
    public class InProgressState : State
    {
        public override Status Status => Status.NotStart;

        public InProgressState()
        {
            Message = CalmeVan.Resources.StringLoader.LoadString("IDS_PROCESSING");
        }

        protected override void UpdateUIAfterHandle(AITaskProgressDialog context)
        {
            // Clears the status line once the state's work is done.
            context.StatusInfo = string.Empty;
        }

        protected override void UpdateUIBeforeHandle(AITaskProgressDialog context)
        {
            // Shows the busy indicator with this state's message and keeps cancel available.
            context.InProgress = true;
            context.StatusInfo = this.Message;
            context.IsCancelAvailable = true;
            this.IsCancelEnabled = true;
        }
    }

    public class NoEnoughCreditsState : FailedState
    {
        public override Status Status => Status.NoEnoughCredits;

        public NoEnoughCreditsState()
        {
            Message = CalmeVan.Resources.StringLoader.LoadString("IDS_NO_ENOUGH_CREDITS");
        }

        public override async Task<Status> RunNextAsync(AITaskProgressDialog context)
        {
            // Opens a purchase page in the default handler, built from the main window's
            // SasInformation and a fixed link, then returns End so the dialog closes.
            var mainWindow = Application.Current.MainWindow as MainWindow;
            Process.Start(new ProcessStartInfo(AITaskManager.Instance.AutoGetOnlinePurchaseLinke(mainWindow.SasInformation, "http://www.vendor.example/redir.php?id=15958")));

            return await Task.FromResult(Status.End);
        }
    }

    public class NoneInProgressState : State
    {
        public override Status Status => Status.NotStart;

        protected override async Task<Status> ExecuteAsync(AITaskProgressDialog context)
        {
            // Reports its own Status rather than a next one; moving on is left to RunNextAsync
            // through the dialog's commands.
            return await Task.FromResult(Status);
        }

        protected override void UpdateUIAfterHandle(AITaskProgressDialog context)
        {
        }

        protected override void UpdateUIBeforeHandle(AITaskProgressDialog context)
        {
            // Hides the progress display and shows Message as the main notice.
            context.InProgress = false;
            context.StateMainNotice = Message;
            context.IsCancelAvailable = true;
            this.IsCancelEnabled = true;
        }
    }

    public class PrepareState : InProgressState
    {
        /// <summary>
        /// Holds failure text produced during ExecuteAsync; UpdateUIAfterHandle publishes it.
        /// </summary>
        string _failedMessage = string.Empty;

        public override Status Status => Status.Prepare;

        protected override async Task<Status> ExecuteAsync(AITaskProgressDialog context)
        {
            // Checks network reachability on a thread-pool thread, then refreshes the account
            // token. No network gives Failed with an internet-unavailable message, an invalid
            // account gives Unauthorized, and success moves to ConvertImageFormat.
            var netWorkResult = await Task.Run(() => { return Utility.CheckNetworkIsAvailable("https://login.vendor.example/"); });
            if (!netWorkResult)
            {
                this._failedMessage = CalmeVan.Resources.StringLoader.LoadString("IDS_INTERNET_UNAVAILABLE");

                return Status.Failed;
            }

            var account = await AccountManager.Instance.RefreshTokenAsync();
            if (account.IsValid() == false)
            {
                return Status.Unauthorized;
            }

            return Status.ConvertImageFormat;
        }

        protected override void UpdateUIAfterHandle(AITaskProgressDialog context)
        {
            base.UpdateUIAfterHandle(context);
            // Publishing even an empty message clears failure text left from an earlier run, so a
            // later failure state shows its own message.
            context.FailedStateParameters.FailedMessage = this._failedMessage;
        }

        protected override void UpdateUIBeforeHandle(AITaskProgressDialog context)
        {
            base.UpdateUIBeforeHandle(context);
            // Cleared before the work runs, so a message from an earlier attempt is not published
            // again.
            this._failedMessage = string.Empty;
        }
    }
}
