/*
 * Event data reporting an authentication result along with the cookie, permanent token,
 * credentials and caller state. Every value is fixed at construction except the authenticated
 * flag.
 */
namespace Elnolin.Sdk.ViewModels
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    public class AuthenticationEventArgs : EventArgs
    {
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly",
            MessageId = "username")]
        public AuthenticationEventArgs(string cookie, string token, bool isAuthenticated, object state,
            string username, string password)
        {
            this.IsAuthenticated = isAuthenticated;
            this.Cookie = cookie;
            // The token argument is stored as PermanentToken, so argument order differs from
            // property order.
            this.PermanentToken = token;
            this.State = state;
            this.Username = username;
            this.Password = password;
        }

        /// <summary>
        /// This is the only property with a public setter, so a handler can overwrite the
        /// authentication result after the event is raised.
        /// </summary>
        public bool IsAuthenticated { get; set; }

        public string Cookie { get; private set; }

        public string PermanentToken { get; private set; }

        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly",
            MessageId = "Username")]
        public string Username { get; private set; }

        public string Password { get; private set; }

        public object State { get; private set; }
    }
}
