using CalmeVan.Account.OAuthEntity;
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace CalmeVan.Account
{
    /// <summary>
    /// Process-wide singleton that forwards account operations to one provider and mirrors its
    /// login status for binding.
    /// </summary>
    public class AccountManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Occurs when [on remote account changed].
        /// </summary>
        public event EventHandler<AccountEventArgs> OnAccountChanged;
        /// <summary>
        /// Gets the remote account.
        /// </summary>
        /// <value>
        /// The remote account.
        /// </value>
        public AccountInformation AccountInformation { get => _accountProvider.AccountInformation; }
        /// <summary>
        /// Gets the token.
        /// </summary>
        /// <value>
        /// The token.
        /// </value>
        public AccountToken Token { get => this.AccountInformation?.Token ?? new AccountToken(); }

        /// <summary>
        /// The login status
        /// </summary>
        private LoginStatus _loginStatus = LoginStatus.NotLoggedIn;
        /// <summary>
        /// Gets or sets the login status.
        /// </summary>
        /// <value>
        /// The login status.
        /// </value>
        public LoginStatus LoginStatus
        {
            get => _loginStatus; set
            {
                _loginStatus = value;
                this.OnPropertyChanged(nameof(LoginStatus));
            }
        }

        /// <summary>
        /// The instance
        /// </summary>
        public static AccountManager Instance
        {
            // Created on first access and thread-safe through the static initialization of the
            // nested class.
            get => Nested.instance;
        }

        /// <summary>
        /// Init this instance.
        /// </summary>
        public void Init()
        {
            // Calling Init twice subscribes twice, and each provider change is then forwarded
            // twice; pair each Init with one Uninit.
            _accountProvider.OnAccountChanged += _accountProvider_OnAccountChanged;
        }

        public void Uninit()
        {
            _accountProvider.OnAccountChanged -= _accountProvider_OnAccountChanged;
        }

        public async Task<AccountToken> RefreshTokenAsync()
        {
            return await _accountProvider.RefreshTokenAsync();
        }

        public async Task<bool> SignInAsync()
        {
            return await _accountProvider.SignInAsync();
        }

        public async Task<bool> StopSignInAsync()
        {
            return await _accountProvider.StopSignInAsync();
        }

        public async Task<bool> SignOutAsync()
        {
            return await _accountProvider.SignOutAsync();
        }

        public async Task CheckAccountStatusAsync()
        {
            await _accountProvider.CheckAccountStatusAsync();
        }

        /// <summary>
        /// The launcher-based provider is fixed here, so the OAuth provider is never used by this
        /// manager.
        /// </summary>
        private BaseAccountProvider _accountProvider = new EllemexStartAccountProvider(new EllemexStartOAuthEntity());

        private AccountManager()
        {
        }

        /// <summary>
        /// Called when [on remote account changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="AccountEventArgs"/> instance containing the event data.</param>
        private void _accountProvider_OnAccountChanged(object sender, AccountEventArgs e)
        {
            // Subscribers are notified before LoginStatus is updated, so during the event this
            // manager's LoginStatus still holds the previous value.
            OnAccountChanged?.Invoke(sender, e);
            this.LoginStatus = e.LoginStatus;
        }

        /// <summary>
        /// Holds the lazily created instance.
        /// </summary>
        private class Nested
        {
            // Explicit static constructor to tell C# compiler 
            // not to mark type as beforefieldinit
            static Nested()
            {

            }

            /// <summary>
            /// The explicit static constructor above keeps this field from being initialized before
            /// the first access.
            /// </summary>
            internal static readonly AccountManager instance = new AccountManager();
        }

        #region ProperChangeUI
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
