using System;

namespace CalmeVan.Account
{
    /// <summary>
    /// Carries a snapshot of status and account at the moment the provider raised the change.
    /// </summary>
    public class AccountEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the login status.
        /// </summary>
        /// <value>
        /// The login status.
        /// </value>
        public LoginStatus LoginStatus { get; set; }
        /// <summary>
        /// Gets or sets the account information.
        /// </summary>
        /// <value>
        /// The account information.
        /// </value>
        public AccountInformation AccountInformation { get; set; }
    }
}
