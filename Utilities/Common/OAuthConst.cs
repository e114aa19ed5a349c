namespace Utilities.Common
{
    /// <summary>
    /// The addresses the online storage services send the browser back to after sign-in: this
    /// machine's loopback, where the program listens on the given port.
    /// </summary>
    public static class OAuthConst
    {
        public static string GetGoogleRedirectUri(int port)
        {
            return GetLoopbackRedirectUri(port);
        }

        public static string GetAmazonRedirectUri(int port)
        {
            return GetLoopbackRedirectUri(port);
        }

        public static string GetOneDriveRedirectUri(int port)
        {
            return GetLoopbackRedirectUri(port);
        }

        public static string GetEllemexRedirectUri(int port)
        {
            return GetLoopbackRedirectUri(port);
        }

        private static string GetLoopbackRedirectUri(int port)
        {
            return "http://127.0.0.1:" + port + "/";
        }
    }
}
