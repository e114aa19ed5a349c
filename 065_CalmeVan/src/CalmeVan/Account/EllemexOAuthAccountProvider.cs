/*
 * Drives a native OAuth library through an IntPtr handle and turns its callback into account
 * state. Each public operation runs on a pool thread, publishes a transitional LoginStatus,
 * configures a handle through InitHandler and calls into the native side. Results arrive only
 * through LoginCompleted, which fills or clears AccountInformation, sets LoginStatus, raises
 * OnAccountChanged and signals _checkAccountStatusEvent. CheckAccountStatusAsync, and
 * RefreshTokenAsync through it, block on that event, so the callback must be registered before any
 * native call.
 */
using CalmeVan.Account.OAuthEntity;
using CalmeVan.NativeWrapper;
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace CalmeVan.Account
{
    public class EllemexOAuthAccountProvider : BaseAccountProvider
    {
        /// <summary>
        /// Holding the callback delegate in a field keeps it reachable while native code may still
        /// call the function pointer; a delegate held only in a local could be garbage-collected.
        /// </summary>
        private EllemexOauthProxy.NeOauthCallback _loginCompletedHook;

        ///<summary>
        ///ClientName:the name of your client application.
        ///</summary>
        private string _clientName;
        ///<summary>
        ///ClientKey:the key of your client application.
        ///</summary>
        private string _clientKey;
        ///<summary>
        ///ClientSecret:the secret of your client application.
        ///</summary>
        private string _clientSecret;
        ///<summary>
        ///RedirectUrl:the logout url of your web application.
        ///</summary>
        private string _redirectUrl;
        ///<summary>
        ///the path where Ellemex Services data is stored locally.
        ///</summary>
        private string _configPath;

        public IntPtr AccountHandle
        {
            get => _accountHandle;
            private set
            {
                _accountHandle = value;
                this.OnPropertyChanged(nameof(AccountHandle));
            }
        }

        private IntPtr _accountHandle = IntPtr.Zero;
        /// <summary>
        /// Starts unsignaled; LoginCompleted sets it on every callback and CheckAccountStatusAsync
        /// waits on it, turning a native status check into a task that returns.
        /// </summary>
        private AutoResetEvent _checkAccountStatusEvent = new AutoResetEvent(false);

        public EllemexOAuthAccountProvider(string clientName, string clientKey, string clientSecret, string redirectUrl, string configPath)
        {
            this._clientName = clientName;
            this._clientKey = clientKey;
            this._clientSecret = clientSecret;
            this._redirectUrl = redirectUrl;
            this._configPath = configPath;

            AccountHandle = EllemexOauthProxy.NeOauth_Create();

            // A zero handle means native creation failed; the constructor throws instead of
            // leaving a provider that InitHandler would reject on first use.
            if (AccountHandle == IntPtr.Zero)
            {
                throw new NullReferenceException("EllemexOauthProxy.NeOauth_Create failed");
            }
        }

        public EllemexOAuthAccountProvider(EllemexOAuthEntity ellemexOAuthEntity) : this(ellemexOAuthEntity.ClientName, ellemexOAuthEntity.ClientKey, ellemexOAuthEntity.ClientSecret, ellemexOAuthEntity.RedirectUrl, ellemexOAuthEntity.ConfigPath)
        {

        }

        /// <summary>
        /// Init handler
        /// </summary>
        /// <param name="accountHandle"></param>
        private bool InitHandler(IntPtr accountHandle)
        {
            if (accountHandle == IntPtr.Zero)
            {
                throw new NullReferenceException("InitHandler accountHandle is empty");
            }

            if (!Directory.Exists(_configPath))
            {
                Directory.CreateDirectory(_configPath);
            }

            // Uses the process-wide default UI culture, falling back to the current thread's UI
            // culture when the application has not set one.
            string strLanguageForServices = (CultureInfo.DefaultThreadCurrentUICulture ?? CultureInfo.CurrentUICulture).ToString();
            string strVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            _loginCompletedHook = LoginCompleted;
            // All settings are pushed on every call because SignInAsync and SignOutAsync hand over
            // a freshly created handle that has none of them.
            EllemexOauthProxy.NeOauth_SetCallBack(AccountHandle, _loginCompletedHook);
            EllemexOauthProxy.NeOauth_SetCallBackParameter(AccountHandle, IntPtr.Zero);
            EllemexOauthProxy.NeOauth_SetConfigPath(AccountHandle, _configPath);
            EllemexOauthProxy.NeOauth_SetClientName(AccountHandle, _clientName);
            EllemexOauthProxy.NeOauth_SetClientKey(AccountHandle, _clientKey);
            EllemexOauthProxy.NeOauth_SetClientSecret(AccountHandle, _clientSecret);
            EllemexOauthProxy.NeOauth_SetLanguage(AccountHandle, strLanguageForServices);
            EllemexOauthProxy.NeOauth_SetVersion(AccountHandle, strVersion);
            EllemexOauthProxy.NeOauth_SetRedirectURL(AccountHandle, _redirectUrl, true);

            return true;
        }

        #region BaseRemoteAccountProvider

        public override async Task<bool> CheckAccountStatusAsync()
        {
            return await Task.Run(() =>
            {
                LoginStatus = LoginStatus.LoggingIn;
                SendAccountChangedEvent(this);

                if (AccountHandle == IntPtr.Zero)
                {
                    AccountHandle = EllemexOauthProxy.NeOauth_Create();
                }

                InitHandler(AccountHandle);
                // Reset clears a signal left by an earlier sign-in or sign-out callback that had
                // no waiter, so WaitOne waits for this check's callback only.
                _checkAccountStatusEvent.Reset();
                EllemexOauthProxy.NeOauth_CheckAccountStatus(AccountHandle);
                // Blocks this pool thread until LoginCompleted calls Set; by then LoginStatus and
                // AccountInformation hold the check's result, and the task returns true whatever
                // that result is.
                _checkAccountStatusEvent.WaitOne();
                return true;
            });
        }

        public override async Task<bool> SignInAsync()
        {
            return await Task.Run(() =>
            {
                LoginStatus = LoginStatus.LoggingIn;
                SendAccountChangedEvent(this);
                // A new handle is created for each sign-in, and the bool from NeOauth_SignIn is
                // the task's result; the account itself arrives later through LoginCompleted.
                AccountHandle = EllemexOauthProxy.NeOauth_Create();
                InitHandler(AccountHandle);
                return EllemexOauthProxy.NeOauth_SignIn(AccountHandle, true);
            });
        }

        public override async Task<bool> StopSignInAsync()
        {
            return await Task.Run(() =>
            {
                LoginStatus = LoginStatus.NotLoggedIn;
                SendAccountChangedEvent(this);
                return true;
            });
        }

        public override async Task<bool> SignOutAsync()
        {
            return await Task.Run(() =>
            {
                LoginStatus = LoginStatus.LoggingOut;
                SendAccountChangedEvent(this);
                AccountHandle = EllemexOauthProxy.NeOauth_Create();
                InitHandler(AccountHandle);
                // Sign-out uses the same native entry as sign-in, passing false instead of true.
                return EllemexOauthProxy.NeOauth_SignIn(AccountHandle, false);
            });
        }

        /// <summary>
        /// Logins the completed.
        /// </summary>
        /// <param name="pParmeter">The p parmeter.</param>
        /// <param name="Token">The token.</param>
        /// <param name="UserInfo">The user information.</param>
        /// <param name="bSignin">if set to <c>true</c> [b signin].</param>
        /// <param name="bCheckFailed">if set to <c>true</c> [b check failed].</param>
        private void LoginCompleted(IntPtr pParmeter, TOKEN Token, USERINFO UserInfo, bool bSignin, bool bCheckFailed)
        {
            // A failed check or a callback reporting not signed in clears the account; Set runs
            // before listeners are notified, so a waiting check is released even if a handler
            // throws.
            if (bCheckFailed || !bSignin)
            {
                AccountInformation = null;

                LoginStatus = LoginStatus.NotLoggedIn;

                _checkAccountStatusEvent.Set();

                SendAccountChangedEvent(this);

                return;
            }

            // The AccountInformation constructor always creates a Token, so the token fields below
            // can be assigned without a null check.
            if (this.AccountInformation == null)
            {
                this.AccountInformation = new AccountInformation();
            }
            this.AccountInformation.Token.AccessToken = Token.access_token;
            this.AccountInformation.Token.RefreshToken = Token.refresh_token;
            this.AccountInformation.Account = UserInfo.account;
            this.AccountInformation.Avatar = UserInfo.avatar;
            this.AccountInformation.NickName = UserInfo.nick_name;
            this.AccountInformation.UserPoint = UserInfo.point;
            // Status and fields are all written before Set, so the thread released in
            // CheckAccountStatusAsync reads the completed account.
            LoginStatus = LoginStatus.LoggedIn;

            _checkAccountStatusEvent.Set();

            SendAccountChangedEvent(this);
        }

        public override async Task<AccountToken> RefreshTokenAsync()
        {
            // Refreshing means a full status check; the result is null when the callback cleared
            // AccountInformation, otherwise the Token object the provider keeps updating.
            await CheckAccountStatusAsync();

            return this.AccountInformation?.Token;
        }

        #endregion
    }
}
