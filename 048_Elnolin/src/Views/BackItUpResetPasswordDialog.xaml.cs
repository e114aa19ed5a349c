/*
 * Password-reset dialog that is its own data context, so bindings in its XAML resolve against its
 * properties such as Email, GeneralError and CreateAccountCommand. Running the command validates
 * the address and, when Validate(true) returns false, sends a ResetPasswordCall through
 * CallManager. While that call is outstanding canClose is false, which disables the command and
 * makes the Closing handler refuse to close. The callback either closes the window on success or
 * turns the result into a field error or a general error and re-enables the command.
 */
namespace Elnolin.Views
{
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Elnolin.Sdk.Attributes;
    using Elnolin.Sdk.Commands;
    using Elnolin.Sdk.DataModel.Interfaces;
    using Elnolin.Sdk.Interfaces.ViewModels;
    using Elnolin.Sdk.Interfaces.Views;
    using Elnolin.Sdk.Model;
    using Elnolin.Sdk.Model.Interfaces;
    using Elnolin.Sdk.Providers;
    using Elnolin.Sdk.Services;
    using Elnolin.Sdk.ViewModels;
    using Elnolin.ViewModels;

    using Ellemex.Framework.UXLibrary.Controls;
    using Ellemex.Framework.UXLibrary.Support;
    using Ellemex.Library;
    using Elnolin.Sdk.Helper;
    using Elnolin.Sdk.Helper.BackItUp;
    using CloudCallResult = Elnolin.Sdk.Helper.BackItUp.CallResult;
    using Elnolin.Sdk.Resources;
    using System.ComponentModel;

    using ICommand = System.Windows.Input.ICommand;

    [Export("View.BackItUpResetPasswordDialog", typeof(ToolWindow))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BackItUpResetPasswordDialog : ToolWindow, INotifyPropertyChanged
    {
        #region private variable

        /// <summary>
        /// Exposes the email validator; its Content is the address the reset request sends.
        /// </summary>
        public ValidationString Email { get { return this.email; } }

        /// <summary>
        /// False from the moment a reset request is sent until its callback runs; it gates both the
        /// command's CanExecute and the Closing handler.
        /// </summary>
        private bool canClose = true;
        /// <summary>
        /// Validator for the address, given the messages for an empty entry and for a badly formed
        /// one.
        /// </summary>
        private ValidationString email = new EmailValidatorString(Strings.IDS_ACCOUNT_ERROR_EMAIL_EMPTY, Strings.IDS_ACCOUNT_ERROR_EMAIL_WORNG_FORMAT);

        #endregion


        #region public variable

        private bool hasGeneralError;
        /// <summary>
        /// Cleared at the start of each attempt and set by the callback only for an
        /// InvalidConnection result.
        /// </summary>
        public bool HasGeneralError
        { get { return hasGeneralError; }
            set
            {
                // Raises PropertyChanged only on a real change, so assigning the current value is
                // silent.
                if (hasGeneralError != value)
                {
                    hasGeneralError = value;
                    ReportPropertyChanged("HasGeneralError");
                }
            }
        }
        
        private string generalError;
        /// <summary>
        /// Not cleared when HasGeneralError resets, so the previous text stays until a new message
        /// replaces it.
        /// </summary>
        public string GeneralError
        { get { return generalError; }
            set
            {
                if (generalError != value)
                {
                    generalError = value;
                    ReportPropertyChanged("GeneralError");
                }
            }
        }

        #endregion


        #region public interface functions

        public BackItUpResetPasswordDialog()
        {
            // Setting the data context before InitializeComponent lets bindings resolve against
            // this dialog from the start.
            this.DataContext = this;
            this.Loaded += this.self_Loaded;
            this.InitializeComponent();
        }

        private void self_Closing(object sender, CancelEventArgs e)
        {
            // Refuses any close attempt while a reset request is in flight, so the dialog stays
            // open until the callback has run.
            if (!this.canClose)
            {
                e.Cancel = true;
            }
        }

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            this.FirstElement.Focus();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            ClearError(sender);
        }

        /// <summary>
        /// Clears the error of the ValidationString the edited control has as its DataContext;
        /// senders that are not FrameworkElements, or whose DataContext is something else, are
        /// ignored.
        /// </summary>
        private static void ClearError(object sender)
        {
            var fe = sender as FrameworkElement;
            if (fe != null)
            {
                var validationString = fe.DataContext as ValidationString;
                if (validationString != null)
                {
                    validationString.ClearError();
                }
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// A new GenericCommand is built on every read; its callbacks keep no state of their own
        /// and work on the dialog's fields.
        /// </summary>
        public ICommand CreateAccountCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (object a) => {

                        // Keeps the command disabled while a request is pending; WPF asks again
                        // after InvalidateRequerySuggested in the callback.
                        return canClose;

                    },
                    ExecuteCallback = (object a) =>
                    {
                        this.HasGeneralError = false;
                        // The request is made only when Validate(true) returns false; otherwise
                        // the command does nothing more.
                        if (!email.Validate(true))
                        {
                            canClose = false;
                            // InProgress marks the field as busy until the callback replaces it
                            // with Ok or Error.
                            email.ValidationState = ValidationState.InProgress;
                            var resetPasswordCall = new ResetPasswordCall(this.email.Content);
                            // Success closes the dialog, NotFound becomes an error on the email
                            // field, InvalidConnection becomes a general error, and any other
                            // result only marks the field as Error.
                            resetPasswordCall.Callback = delegate (CloudCall call)
                            {
                                canClose = true;
                                if (resetPasswordCall.Result == CloudCallResult.Success)
                                {
                                    email.ValidationState = ValidationState.Ok;
                                    // Close is queued on the application dispatcher, so it runs on
                                    // the UI thread that owns the window whichever thread invokes
                                    // the callback.
                                    App.Current.Dispatcher.BeginInvoke(
                                        new System.Action(() =>
                                        {
                                            this.Close();
                                        })
                                        );
                                    // Returning here skips the error handling below, leaving the
                                    // field in the Ok state.
                                    return;
                                }
                                else if (resetPasswordCall.Result == CloudCallResult.NotFound)
                                {
                                    email.SetError(Elnolin.Resources.Strings.IDS_ACCOUNT_ERROR_EMAIL_INVALID);
                                }
                                else if (call.Result == CloudCallResult.InvalidConnection)
                                {
                                    this.GeneralError = Strings.IDS_ACCOUNT_ERROR_INVALID_CONNECTION;
                                    this.HasGeneralError = true;
                                }
                                email.ValidationState = ValidationState.Error;
                                canClose = true;
                                // Makes WPF re-evaluate CanExecute now that canClose is true
                                // again, so the command re-enables without waiting for further
                                // input.
                                CommandManager.InvalidateRequerySuggested();
                            };
                            CallManager.Instance.RequestCall(resetPasswordCall, true);
                        }
                    },
                };
            }
        }

        #endregion new account

        #region INotifyPropertyChanged Member

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null check on the names array runs only when someone is subscribed, so a null array
        /// with no subscribers passes silently.
        /// </summary>
        protected void ReportPropertyChanged(params string[] propertyNames)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                if (propertyNames == null)
                    throw new System.ArgumentNullException("propertyNames");
                foreach (var propertyName in propertyNames)
                    handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion INotifyPropertyChanged Member
    }
}
