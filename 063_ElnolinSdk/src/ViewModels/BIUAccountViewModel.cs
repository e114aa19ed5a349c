/*
 * Manages the user's login to a cloud backup account and the storage figures shown for it, acting
 * as a single shared view model. It keeps two sets of email and password fields, one for the main
 * login form and one for the share login form, plus an error slot for each set that holds failures
 * reported by the server. Logins go out through the `CallManager` singleton, and the result comes
 * back in its `Authorized` and `Revoked` events, which are handled on the dispatcher. A saved
 * permanent token is stored in settings. When `Instance` is first read, that token starts an
 * automatic login, and every later successful login made with auto-login on saves the token again.
 */
namespace Elnolin.Sdk.ViewModels
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Windows;
    using System.Windows.Input;

    using Ellemex.Framework.UXLibrary.Controls;
    using Ellemex.Library;
    using Ellemex.Library.Extensions;

    using Elnolin.Sdk.Dialogs;
    using Elnolin.Sdk.Helper;
    using Elnolin.Sdk.Helper.BackItUp;
    using Elnolin.Sdk.Properties;
    using Elnolin.Sdk.Resources;

    using CloudSettings = Elnolin.Sdk.Properties.Settings;
    using CommonSettings = Elnolin.Sdk.Properties.CommonSettings;

    /// <summary>
    /// Registered in the composition container under its own type, while the static `Instance`
    /// property builds its own object with `new`.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(BIUAccountViewModel))]
    public class BIUAccountViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Content-changed validation is off, so email errors appear only when a command calls
        /// `Validate(true)`.
        /// </summary>
        private ValidationString myEllemexEmail = new EmailValidatorString(Strings.IDS_ACCOUNT_ERROR_EMAIL_EMPTY_BIU, Strings.IDS_ACCOUNT_ERROR_EMAIL_WORNG_FORMAT) { ValidatingOnContentChanged = false };
        /// <summary>
        /// The password uses a length validator with the same explicit-only validation as the email
        /// field.
        /// </summary>
        private ValidationString myEllemexPassword = new LengthValidatorString(1, -1, Strings.IDS_ACCOUNT_ERROR_PASSWORD_EMPTY_BIU, Strings.IDS_ACCOUNT_ERROR_PASSWORD_TOO_SHORT) { ValidatingOnContentChanged = false };
        /// <summary>
        /// Has no validator of its own; it only carries server-side login errors set in
        /// `CallManager_Authorized`.
        /// </summary>
        private ValidationString passwordMatchEmail = new ValidationString(string.Empty);
        /// <summary>
        /// These three mirror the email, password and server-error fields for the share login form,
        /// with their own error messages.
        /// </summary>
        private ValidationString biuShareEmail = new EmailValidatorString(Strings.IDS_SEND_IT_ERROR_EMAIL, Strings.IDS_SEND_IT_ERROR_EMAIL) { ValidatingOnContentChanged = false };
        private ValidationString biuSharePassword = new LengthValidatorString(1, -1, Strings.IDS_SEND_IT_ERROR_PASSWORD, Strings.IDS_SEND_IT_ERROR_PASSWORD) { ValidatingOnContentChanged = false };
        private ValidationString biuSharePasswordMatchEmail = new ValidationString(string.Empty);

        /// <summary>
        /// Set through `SetUIElements` and used only by `SetUIElementsFocus`; both stay null until
        /// a view supplies them.
        /// </summary>
        private UIElement emailControl = null;
        private UIElement passwordControl = null;

        /// <summary>
        /// When true, a successful login saves the `Authorization` header as the permanent token.
        /// </summary>
        private bool isAutoLogOn = false;
        /// <summary>
        /// True from the moment a login call is issued until `Authorized` or `Revoked` is handled;
        /// while it is set, most commands are disabled.
        /// </summary>
        private bool isStartLogOn = false;
        private bool isAuthenticated = false;
        /// <summary>
        /// Backing field for the lazily created `Instance`.
        /// </summary>
        private static BIUAccountViewModel instance = null;
        #endregion

        #region Constructors
        /// <summary>
        /// Subscribes to `CallManager` events here, so the handlers are already attached before
        /// `LoadUserInfo` can start a login from `Instance`.
        /// </summary>
        public BIUAccountViewModel()
        {
            CallManager.Instance.Authorized += this.CallManager_Authorized;
            CallManager.Instance.Revoked += this.CallManager_Revoked;
            CallManager.Instance.FileManager.TransferFinished += FileManager_TransferFinished;
            CallManager.Instance.UploadManager.TransferStarted += new EventHandler(UploadManager_TransferStarted);

            // Generated once as a GUID and saved; the login commands use it as the machine name
            // when `Dns.GetHostName` fails or returns nothing.
            if (string.IsNullOrEmpty(CommonSettings.Instance.BIUClientName))
            {
                CommonSettings.Instance.BIUClientName = Guid.NewGuid().ToString();
                CommonSettings.Instance.Save();
            }
        }

        /// <summary>
        /// Refreshes the used-space figure when an upload starts; `RefreshCapacity` does nothing
        /// until the user is authenticated.
        /// </summary>
        private void UploadManager_TransferStarted(object sender, EventArgs e)
        {
            this.RefreshCapacity();
        }

        private void FileManager_TransferFinished(object sender, EventArgs e)
        {
            this.RefreshCapacity();
        }
        #endregion

        #region Properties
        public string BackItUpLogOnHint
        {
            get
            {
                return Strings.IDS_BIU_LOGIN_ACCOUNT;
            }
        }

        public ValidationString Email
        {
            get
            {
                return this.myEllemexEmail;
            }
        }

        public ValidationString Password
        {
            get
            {
                return this.myEllemexPassword;
            }
        }

        public ValidationString PasswordMatchEmail
        {
            get
            {
                return this.passwordMatchEmail;
            }
        }

        public ValidationString BIUShareEmail
        {
            get
            {
                return this.biuShareEmail;
            }
        }

        public ValidationString BIUSharePassword
        {
            get
            {
                return this.biuSharePassword;
            }
        }

        public ValidationString BIUSharePasswordMatchEmail
        {
            get
            {
                return this.biuSharePasswordMatchEmail;
            }
        }

        public bool IsAutoLogOn
        {
            get
            {
                return this.isAutoLogOn;
            }

            set
            {
                if (this.isAutoLogOn != value)
                {
                    this.isAutoLogOn = value;
                    this.ReportPropertyChanged("IsAutoLogOn");
                }
            }
        }

        public bool IsStartLogOn
        {
            get
            {
                return this.isStartLogOn;
            }

            private set
            {
                if (this.isStartLogOn != value)
                {
                    this.isStartLogOn = value;
                    this.ReportPropertyChanged("IsStartLogOn");
                }
            }
        }

        public bool IsAuthenticated
        {
            get
            {
                return this.isAuthenticated;
            }

            private set
            {
                if (this.isAuthenticated != value)
                {
                    this.isAuthenticated = value;
                    this.ReportPropertyChanged("IsAuthenticated");
                }
            }
        }

        public string Provider { get; private set; }

        public long Capacity { get; private set; }

        public long Used { get; private set; }

        /// <summary>
        /// Free space minus a safety margin. For example, with `Capacity` 5 GiB and `Used` 2 GiB,
        /// space is 3 GiB, which is more than 1 GiB, so 100 MiB is subtracted. With 500 MiB left,
        /// the result is 90 percent, 450 MiB. Exactly 1 GiB takes the 90 percent branch. If `Used`
        /// exceeds `Capacity`, the result is negative. A `Capacity` of zero or less returns
        /// `long.MaxValue`.
        /// </summary>
        public long Available
        {
            get
            {
                if (this.Capacity > 0)
                {
                    long space = this.Capacity - this.Used;
                    if (space > 1024 * 1024 * 1024)
                    {
                        space -= 100 * 1024 * 1024;
                    }
                    else
                    {
                        space = (long)(space * 0.9d);
                    }

                    return space;
                }

                return long.MaxValue;
            }
        }

        /// <summary>
        /// The first read constructs the object and then calls `LoadUserInfo`, which may start an
        /// automatic login; later reads return the same object.
        /// </summary>
        public static BIUAccountViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BIUAccountViewModel();
                    instance.LoadUserInfo();
                }
                return instance;
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each read of the property returns a new command object; it is disabled while a login is
        /// pending.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public ICommand LogOnCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) => !this.IsStartLogOn,

                    ExecuteCallback = (a) =>
                    {
                        // The email is validated first. If it fails, any password error is cleared
                        // rather than shown, so only one message appears at a time.
                        this.Email.Validate(true);
                        if (this.Email.HasError)
                        {
                            this.Password.ClearError();
                        }
                        else
                        {
                            this.Password.Validate(true);
                        }
                        if (!this.Email.HasError && !this.Password.HasError)
                        {
                            // Clears the previous server error before a new attempt, so a stale
                            // mismatch message does not linger.
                            this.PasswordMatchEmail.ClearError();
                            this.IsStartLogOn = true;

                            string machineName = null;
                            try
                            {
                                // If the host name lookup throws, the failure is swallowed and the
                                // saved client GUID is used instead.
                                machineName = Dns.GetHostName();
                            }
                            catch (Exception)
                            {
                                // no action needed
                            }

                            if (string.IsNullOrEmpty(machineName))
                            {
                                machineName = CommonSettings.Instance.BIUClientName;
                            }

                            // A credential login; the token argument is null, unlike the
                            // token-only start in `LoadUserInfo`.
                            CallManager.Instance.Start(machineName, this.Email.Content, this.Password.Content, null);
                        }
                        else
                        {
                            // Clears the server error when validation fails, so only the field
                            // error is shown.
                            this.PasswordMatchEmail.ClearError();
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Both share fields are always validated, so both errors can show at once. `IsStartLogOn`
        /// is set only when a call is actually issued.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public ICommand BIUShareLogOnCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) => !this.IsStartLogOn,

                    ExecuteCallback = (a) =>
                    {
                        this.BIUShareEmail.Validate(true);
                        this.BIUSharePassword.Validate(true);
                        if (!this.BIUShareEmail.HasError && !this.BIUSharePassword.HasError)
                        {
                            this.PasswordMatchEmail.ClearError();

                            string machineName = null;
                            try
                            {
                                machineName = Dns.GetHostName();
                            }
                            catch (Exception)
                            {
                                // no action needed
                            }

                            if (string.IsNullOrEmpty(machineName))
                            {
                                machineName = CommonSettings.Instance.BIUClientName;
                            }

                            // If a session already exists and the email matches its user name,
                            // ignoring case, a message box is shown and no call is made. A
                            // different user triggers `Restart`, which switches accounts.
                            if (CallManager.Instance.IsAuthorized)
                            {
                                if (this.BIUShareEmail.Content.Equals(CallManager.Instance.Username, StringComparison.OrdinalIgnoreCase))
                                {
                                    UXMessageBox.Show((NeverShowAgain)null, string.Format(CultureInfo.CurrentCulture, Strings.IDS_SEND_IT_ALREADY_LOGIN, this.BIUShareEmail.Content), MessageBoxButton.OK);
                                }
                                else
                                {
                                    this.IsStartLogOn = true;
                                    CallManager.Instance.Restart(machineName, this.BIUShareEmail.Content, this.BIUSharePassword.Content);
                                }
                            }
                            else
                            {
                                this.IsStartLogOn = true;
                                CallManager.Instance.Start(machineName, this.BIUShareEmail.Content, this.BIUSharePassword.Content, null);
                            }
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Enabled only while authenticated; it just asks `CallManager` to stop and leaves the
        /// state changes to the event handlers.
        /// </summary>
        public ICommand LogOffCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) => this.IsAuthenticated,

                    ExecuteCallback = (a) =>
                    {
                        CallManager.Instance.Stop();
                    }
                };
            }
        }

        public ICommand ResetPasswordCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) => !this.IsStartLogOn,

                    ExecuteCallback = (a) =>
                    {
                        // The dialog is resolved from the composition container by contract name
                        // and shown modally over the currently active window.
                        Window dialog = (Window)CompositionHelper.Default.Container.GetExportedValue<ToolWindow>("View.BackItUpResetPasswordDialog");

                        // Set dialog owner, with this dialog to be shown as modal.
                        dialog.Owner = Application.Current.FindActiveWindow();

                        dialog.ShowDialog();
                    }
                };
            }
        }

        public ICommand RegistryCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) => !this.IsStartLogOn,

                    ExecuteCallback = (a) =>
                    {
                        Window dialog = (Window)CompositionHelper.Default.Container.GetExportedValue<ToolWindow>("View.BackItUpCreateAccountDialog");

                        // Set dialog owner, with this dialog to be shown as modal.
                        dialog.Owner = Application.Current.FindActiveWindow();

                        dialog.ShowDialog();
                    }
                };
            }
        }

        /// <summary>
        /// Clears only the share form's server error, for example when the user edits a share
        /// field.
        /// </summary>
        public ICommand ClearOnlineErrorCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) => !this.IsStartLogOn,

                    ExecuteCallback = (a) =>
                    {
                        this.BIUSharePasswordMatchEmail.ClearError();
                    }
                };
            }
        }

        public ICommand ClearCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (parameter) => !this.IsStartLogOn,
                    ExecuteCallback = (parameter) =>
                    {
                        // The parameter is expected to be the `TextBox` to empty; any other
                        // parameter is ignored.
                        System.Windows.Controls.TextBox text = parameter as System.Windows.Controls.TextBox;
                        if (text != null)
                        {
                            text.Clear();
                        }
                    }
                };
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Requests fresh subscription info for the current `Provider`. The reply goes to
        /// `SubscriptionsInfoGot`, which updates only `Used`.
        /// </summary>
        public void RefreshCapacity()
        {
            if (this.IsAuthenticated)
            {
                GetSubscriptionsInfoCall call = new GetSubscriptionsInfoCall(this.Provider);

                call.Callback = new Action<CloudCall>(this.SubscriptionsInfoGot);
                CallManager.Instance.RequestCall(call, true);
            }
        }

        /// <summary>
        /// For view event handlers: it clears the error of the `ValidationString` bound as the
        /// sender's `DataContext`. Senders that are not a `FrameworkElement`, or have another data
        /// context, are ignored.
        /// </summary>
        public static void ClearError(object sender)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (element != null)
            {
                ValidationString validationString = element.DataContext as ValidationString;
                if (validationString != null)
                {
                    validationString.ClearError();
                }
            }
        }

        /// <summary>
        /// Resets only the share form's fields; the main form's errors are left as they are.
        /// </summary>
        public void ClearError()
        {
            this.BIUShareEmail.ClearError();
            this.BIUSharePassword.ClearError();
            this.BIUSharePasswordMatchEmail.ClearError();
        }

        public void SetUIElements(UIElement email, UIElement password)
        {
            this.emailControl = email;
            this.passwordControl = password;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Posted to the dispatcher. It focuses the email box if the email has an error, otherwise
        /// the password box. If `Focus` returns false, it queues itself again and keeps retrying on
        /// later dispatcher passes until focus succeeds.
        /// </summary>
        private void SetUIElementsFocus()
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                if (this.Email.HasError && this.emailControl != null)
                {
                    if (!this.emailControl.Focus())
                    {
                        this.SetUIElementsFocus();
                    }
                }
                else if (this.passwordControl != null && !this.passwordControl.Focus())
                {
                    this.SetUIElementsFocus();
                }
            }));
        }

        private void CallManager_Authorized(object sender, EventArgs e)
        {
            // Posted to the dispatcher, so the property changes below are raised on the view
            // model's dispatcher thread.
            Dispatcher.BeginInvoke((Action)(() =>
            {
                this.IsStartLogOn = false;
                AuthorizationEventArgs args = e as AuthorizationEventArgs;
                if (args != null)
                {
                    CloudCall call = args.Call;
                    if (call != null)
                    {
                        if (call.Result == CallResult.Ok)
                        {
                            // Only a `SubscriptionsCall` result carries the provider and storage
                            // figures, so other call types leave them unchanged.
                            SubscriptionsCall subscriptionCall = call as SubscriptionsCall;
                            if (subscriptionCall != null)
                            {
                                this.Provider = subscriptionCall.Provider;
                                this.Used = subscriptionCall.Used;
                                this.Capacity = subscriptionCall.Capacity;
                                this.ReportPropertyChanged("Used", "Capacity");
                            }

                            // After a re-login, such as a share account switch, the setter would
                            // see no change and raise nothing. The notification is raised
                            // explicitly so bindings still refresh.
                            if (!this.IsAuthenticated)
                            {
                                this.IsAuthenticated = true;
                            }
                            else
                            {
                                this.ReportPropertyChanged("IsAuthenticated");
                            }

                            // After success, both passwords are wiped and every error on both
                            // forms is cleared.
                            this.Password.Content = string.Empty;
                            this.Email.ClearError();
                            this.Password.ClearError();
                            this.PasswordMatchEmail.ClearError();

                            this.BIUSharePassword.Content = string.Empty;
                            this.BIUShareEmail.ClearError();
                            this.BIUSharePassword.ClearError();
                            this.BIUSharePasswordMatchEmail.ClearError();

                            if (this.IsAutoLogOn)
                            {
                                // The token saved is the raw `Authorization` header of the
                                // successful `SubscriptionsCall`, and only if that header is
                                // present.
                                if (subscriptionCall.Headers.AllKeys.Contains("Authorization"))
                                {
                                    this.SaveUserInfo(subscriptionCall.Headers["Authorization"]);
                                }
                            }
                        }
                        else
                        {
                            // On the main form, no connection and unauthorized get their own
                            // messages, and any other result shows the server's `Reason`. On the
                            // share form, every result other than no connection shows the mismatch
                            // message. Both forms are set whichever one started the login.
                            if (args.Call.Result == CallResult.NoConnection)
                            {
                                this.PasswordMatchEmail.SetError(Strings.IDS_ACCOUNT_ERROR_INVALID_CONNECTION);
                            }
                            else if (args.Call.Result == CallResult.Unauthorized)
                            {
                                this.PasswordMatchEmail.SetError(Strings.IDS_ACCOUNT_ERROR_EMAIL_NOT_MATCH_PASSWORD_BIU);
                            }
                            else
                            {
                                this.PasswordMatchEmail.SetError(args.Call.Reason);
                            }

                            if (args.Call.Result == CallResult.NoConnection)
                            {
                                this.BIUSharePasswordMatchEmail.SetError(Strings.IDS_ACCOUNT_ERROR_INVALID_CONNECTION);
                            }
                            else
                            {
                                this.BIUSharePasswordMatchEmail.SetError(Strings.IDS_SEND_IT_ERROR_NOT_MATCH);
                            }

                            this.SetUIElementsFocus();

                            // The saved token is cleared only if no session was active, so a
                            // failed account switch while logged in keeps the existing token.
                            if (!this.IsAuthenticated)
                            {
                                this.SaveUserInfo(string.Empty); // clear account info when login with invalid credential.
                            }
                        }
                    }
                }
            }));
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void CallManager_Revoked(object sender, EventArgs e)
        {
            // On revocation, the saved token is cleared and both flags are reset, which re-enables
            // the login commands.
            Dispatcher.BeginInvoke((Action)(() =>
            {
                this.SaveUserInfo(string.Empty);    // clear saved user information.
                this.IsStartLogOn = false;
                if (this.IsAuthenticated)
                {
                    this.IsAuthenticated = false;
                }
            }));
        }

        /// <summary>
        /// Only a successful reply updates anything, and only `Used`; `Capacity` and `Provider`
        /// keep the values from the last login.
        /// </summary>
        private void SubscriptionsInfoGot(CloudCall call)
        {
            GetSubscriptionsInfoCall infoCall = call as GetSubscriptionsInfoCall;
            if (infoCall != null)
            {
                if (infoCall.Result == CallResult.Ok)
                {
                    this.Used = infoCall.Used;
                    this.ReportPropertyChanged("Used");
                }
            }
        }

        /// <summary>
        /// Passing an empty string clears the stored token, because `LoadUserInfo` treats an empty
        /// value as no saved login.
        /// </summary>
        private void SaveUserInfo(string permanentToken)
        {
            CloudSettings.Default.BIUPermanentToken = permanentToken;
            CloudSettings.Default.Save();
        }

        private void LoadUserInfo()
        {
            if (!string.IsNullOrEmpty(CloudSettings.Default.BIUPermanentToken))
            {
                // A token-only start with no machine name or credentials. Setting `IsAutoLogOn`
                // makes the next successful login save the token again, and `IsStartLogOn`
                // disables the commands until the result arrives.
                CallManager.Instance.Start(null, null, null, CloudSettings.Default.BIUPermanentToken);
                this.IsAutoLogOn = true;
                this.IsStartLogOn = true;
            }
        }
        #endregion
    }
}
