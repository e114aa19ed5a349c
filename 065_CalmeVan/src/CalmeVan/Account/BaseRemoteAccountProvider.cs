using CalmeVan.Account;
using System;
using System.Threading.Tasks;

namespace CalmeVan.Account
{
    /// <summary>
    /// Class BaseRemoteAccountProvider.
    /// </summary>
    /// <seealso cref="ViewModeBase" />
    public abstract class BaseAccountProvider : ViewModeBase
    {
        /// <summary>
        /// The login status
        /// </summary>
        protected LoginStatus _loginStatus = LoginStatus.NotLoggedIn;
        /// <summary>
        /// The remote account
        /// </summary>
        protected AccountInformation _accountInformation;

        /// <summary>
        /// Occurs when [on remote account changed].
        /// </summary>
        public event EventHandler<AccountEventArgs> OnAccountChanged;


        /// <summary>
        /// Gets or sets the login status.
        /// </summary>
        /// <value>
        /// The login status.
        /// </value>
        public LoginStatus LoginStatus
        {
            // Raises PropertyChanged on every set, without comparing to the old value.
            get => _loginStatus; set
            {
                _loginStatus = value;
                this.OnPropertyChanged(nameof(LoginStatus));
            }
        }
        /// <summary>
        /// Gets or sets the account information.
        /// </summary>
        /// <value>
        /// The account information.
        /// </value>
        public AccountInformation AccountInformation
        {
            get => _accountInformation;
            set
            {
                _accountInformation = value;
                this.OnPropertyChanged(nameof(AccountInformation));
            }
        }

        /// <summary>
        /// Checks the account status asynchronous.
        /// </summary>
        /// <returns>Task.</returns>
        public abstract Task<bool> CheckAccountStatusAsync();

        /// <summary>
        /// Signs the in asynchronous.
        /// </summary>
        /// <returns>Task.</returns>
        public abstract Task<bool> SignInAsync();

        /// <summary>
        /// Stops the sign in asynchronous.
        /// </summary>
        /// <returns></returns>
        public abstract Task<bool> StopSignInAsync();

        /// <summary>
        /// Signs the out asynchronous.
        /// </summary>
        /// <returns>Task.</returns>
        public abstract Task<bool> SignOutAsync();

        /// <summary>
        /// Refreshes the token asynchronous.
        /// </summary>
        /// <returns>Task&lt;AccountToken&gt;.</returns>
        public abstract Task<AccountToken> RefreshTokenAsync();

        /// <summary>
        /// Sends the remote account changed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        protected void SendAccountChangedEvent(object sender)
        {
            // Captures the current status and account information at the time of the call, so
            // callers set both before raising it.
            OnAccountChanged?.Invoke(sender, new AccountEventArgs { AccountInformation = this.AccountInformation, LoginStatus = this.LoginStatus });
        }
    }
}
