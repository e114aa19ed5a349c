/*
 * Reads account state synchronously from a license-check library instead of waiting for a sign-in
 * callback. CheckAccountStatusAsync publishes LoggingIn, queries account details with the stored
 * client key and id, copies them and a token from LicenseHelper into AccountInformation, and
 * publishes the final status; RefreshTokenAsync is that check followed by returning the token.
 * Sign-in and sign-out only launch an external application and change no state here.
 */
using CalmeVan;
using CalmeVan.Account.OAuthEntity;
using CalmeVan.License;
using SASLicenseCheck;
using System;
using System.Reflection;
using System.Threading.Tasks;

namespace CalmeVan.Account
{
    public class EllemexStartAccountProvider : BaseAccountProvider
    {
        /// <summary>
        /// The EllemexStart client key
        /// </summary>
        private string _clientKey;
        /// <summary>
        /// The EllemexStart client identifier
        /// </summary>
        private string _clientId;

        public EllemexStartAccountProvider(string clientId, string clientKey)
        {
            this._clientId = clientId;
            this._clientKey = clientKey;
        }

        public EllemexStartAccountProvider(EllemexStartOAuthEntity ellemexStartOAuthEntity) : this(ellemexStartOAuthEntity.ClientId, ellemexStartOAuthEntity.ClientKey)
        {

        }


        public override async Task<bool> CheckAccountStatusAsync()
        {
            return await Task.Run(() =>
            {
                LoginStatus = LoginStatus.LoggingIn;
                SendAccountChangedEvent(this);
                // The service language comes from RegistryHelper rather than from the thread
                // culture.
                System.Globalization.CultureInfo culture = RegistryHelper.GetDefaultEllemexLanguage();
                string strVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                string strLanguageForServices = culture.ToString();

                SASACCOUNTINFO Info = new SASACCOUNTINFO();

                var bResult = SASLicenseCheckProxy.SAS_GetAccountInformation(this._clientKey, this._clientId, strLanguageForServices, strVersion, ref Info);

                // On success the account is filled from Info, while the token comes from a
                // separate LicenseHelper call.
                if (bResult == true)
                {
                    LoginStatus = LoginStatus.LoggedIn;

                    if (this.AccountInformation == null)
                    {
                        this.AccountInformation = new AccountInformation();
                    }

                    this.AccountInformation.Account = Info.Account;
                    this.AccountInformation.Avatar = Info.Avatar;
                    this.AccountInformation.NickName = Info.NickName;
                    this.AccountInformation.UserPoint = Info.UserPoint;

                    NativeWrapper.Token token = LicenseHelper.GetToken();

                    this.AccountInformation.Token.AccessToken = token.szToken;
                    this.AccountInformation.Token.RefreshToken = token.szRefreshToken;
                }
                else
                {
                    // A failed lookup clears the account, so RefreshTokenAsync then returns null.
                    AccountInformation = null;

                    LoginStatus = LoginStatus.NotLoggedIn;
                }

                SendAccountChangedEvent(this);

                // True only when the lookup succeeded and LoginStatus was set to LoggedIn; a
                // failed lookup gives false.
                return LoginStatus == LoginStatus.LoggedIn;
            });
        }

        public override async Task<bool> SignInAsync()
        {
            return await Task.Run(() =>
            {
                // Sign-in and sign-out both launch the same external application with a null
                // argument and return its bool; LoginStatus is not changed here.
                return CalmeVanHelper.LaunchEllemexStart(null);
            });
        }

        public override async Task<bool> StopSignInAsync()
        {
            return await Task.Run(() =>
            {
                // Returns true without touching LoginStatus or raising an event.
                return true;
            });
        }

        public override async Task<bool> SignOutAsync()
        {
            return await Task.Run(() =>
            {
                return CalmeVanHelper.LaunchEllemexStart(null);
            });
        }

        public override async Task<AccountToken> RefreshTokenAsync()
        {
            await CheckAccountStatusAsync();

            return this.AccountInformation?.Token;
        }

    }
}
