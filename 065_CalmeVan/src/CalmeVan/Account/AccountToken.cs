using System;

namespace CalmeVan.Account
{
    /// <summary>
    /// Marked serializable together with AccountInformation, which holds a token.
    /// </summary>
    [Serializable]
    public class AccountToken
    {
        /// <summary>
        /// Gets or sets the access token.
        /// </summary>
        /// <value>
        /// The access token.
        /// </value>
        public string AccessToken { get; set; }
        /// <summary>
        /// Gets or sets the refresh token.
        /// </summary>
        /// <value>
        /// The refresh token.
        /// </value>
        public string RefreshToken { get; set; }
    }
}
