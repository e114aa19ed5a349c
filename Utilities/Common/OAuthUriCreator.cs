/*
 * Builds the browser addresses that start an OAuth 2 authorization-code sign-in with Google,
 * Amazon or OneDrive, plus the OneDrive sign-out address. Every value passed in and every scope is
 * percent-escaped with Uri.EscapeDataString before being appended as a query parameter.
 */
using System;

namespace Utilities.Common
{
    /// <summary>
    /// The sign-in addresses of the online storage services (OAuth 2 authorization code requests).
    /// </summary>
    public static class OAuthUriCreator
    {
        private const string OneDriveAuthUri = "https://login.live.com/oauth20_authorize.srf";
        private const string OneDriveLogoutUri = "https://login.live.com/oauth20_logout.srf";
        private const string OneDriveClientId = "YOUR_CLIENT_ID";
        private const string AmazonAuthUri = "https://www.amazon.com/ap/oa";

        /// <summary>
        /// authUri is used as given and must not already carry a query, because the parameters
        /// begin with a question mark. The drive.file scope limits access to files the app itself
        /// creates or opens.
        /// </summary>
        public static string CreateGoogleOAuthUri(string authUri, string redirectUri, string clientId)
        {
            return authUri + "?response_type=code&scope=" + Uri.EscapeDataString("https://www.googleapis.com/auth/drive.file") +
                "&redirect_uri=" + Uri.EscapeDataString(redirectUri) + "&client_id=" + Uri.EscapeDataString(clientId);
        }

        /// <summary>The Google request with a state value that the redirect must carry back.</summary>
        public static string CreateGoogleOAuthUri(string authUri, string redirectUri, string clientId, string state)
        {
            return CreateGoogleOAuthUri(authUri, redirectUri, clientId) + "&state=" + Uri.EscapeDataString(state);
        }

        public static string CreateAmazonOAuthUri(string redirectUri, string clientId)
        {
            // The two Amazon scopes are separated by a space, which the escaping turns into %20.
            return AmazonAuthUri + "?client_id=" + Uri.EscapeDataString(clientId) + "&scope=" + Uri.EscapeDataString("clouddrive:read_all clouddrive:write") +
                "&response_type=code&redirect_uri=" + Uri.EscapeDataString(redirectUri);
        }

        /// <summary>The OneDrive sign-in, sent back to this machine's redirect listener.</summary>
        public static string CreateOneDriveOAuthUri()
        {
            // The redirect address depends on AppSettings.Instance.AvailablePort at the moment of
            // the call, so the same port must still be listening when the browser returns.
            // offline_access asks for a refresh token as well.
            return OneDriveAuthUri + "?client_id=" + OneDriveClientId + "&scope=" + Uri.EscapeDataString("onedrive.readwrite offline_access") +
                "&response_type=code&redirect_uri=" + Uri.EscapeDataString(OAuthConst.GetOneDriveRedirectUri(AppSettings.Instance.AvailablePort));
        }

        public static string CreateOneDriveOAuthLogoutUri(string redirectUri)
        {
            // Uses the same client id as the sign-in, so the sign-out applies to the same
            // registration.
            return OneDriveLogoutUri + "?client_id=" + OneDriveClientId + "&redirect_uri=" + Uri.EscapeDataString(redirectUri);
        }
    }
}
