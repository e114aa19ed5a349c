using CalmeVan.NativeWrapper;

namespace CalmeVan.License
{
    /// <summary>
    /// The signed-in account's token as the licence library hands it over. The licence engine here
    /// (stubs/LicenseEngine) signs no one in, so it hands over no token: both strings are empty.
    /// </summary>
    public static class LicenseHelper
    {
        public static Token GetToken()
        {
            return new Token { szToken = string.Empty, szRefreshToken = string.Empty };
        }
    }
}
