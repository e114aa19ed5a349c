using System;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// describes the authentication management
    /// </summary>
    public interface IUserAuthentication
    {
        /// <summary>
        /// Gets a value indicating whether this instance is authenticated.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is authenticated; otherwise, <c>false</c>.
        /// </value>
        bool IsAuthenticated { get; }

        /// <summary>
        /// Gets the cookie.
        /// </summary>
        /// <value>
        /// The cookie.
        /// </value>
        string Cookie { get; }

        /// <summary>
        /// Gets the account data.
        /// </summary>
        /// <value>
        /// The account data.
        /// </value>
        IAccountBasics AccountData { get; }

        /// <summary>
        /// Occurs when [user authenticated].
        /// </summary>
        event EventHandler<AuthenticationEventArgs> UserAuthenticated;

        /// <summary>
        /// Occurs when [account data changed].
        /// </summary>
        event EventHandler<AccountDataEventArgs> AccountDataChanged;

        /// <summary>
        /// Logs on.
        /// </summary>
        /// <param name="email">The email.</param>
        /// <param name="password">The password.</param>
        /// <param name="state">The state.</param>
        void LogOn(string email, string password, object state);

        /// <summary>
        /// Logs off.
        /// </summary>
        /// <param name="state">The state.</param>
        void LogOff(object state);

        /// <summary>
        /// Permanents the log on.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="state">The state.</param>
        void PermanentlyLogOn(string token, object state);

        /// <summary>
        /// Permanents the log off.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="state">The state.</param>
        void PermanentlyLogOff(string token, object state);

        /// <summary>
        /// Forwards the session.
        /// </summary>
        /// <param name="cookie">The cookie.</param>
        /// <param name="token">The token.</param>
        /// <param name="state">The state.</param>
        /// <returns>true if the operation is valid</returns>
        bool ForwardSession(string cookie, string token, object state);

        /// <summary>
        /// Registers the product.
        /// </summary>
        /// <param name="productVersion">The product version.</param>
        /// <param name="productType">Type of the product.</param>
        /// <param name="productGroupId">The product group identifier.</param>
        /// <param name="productId">The product identifier.</param>
        /// <param name="distributionId">The distribution identifier.</param>
        /// <param name="version">The version.</param>
        /// <param name="oemId">The oem identifier.</param>
        /// <param name="state">The state.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "oem")]
        void RegisterProduct(string productVersion, string productType, string productGroupId, string productId, string distributionId,
            string version, string oemId, object state);
    }
}
