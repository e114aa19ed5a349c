/*
 * Fetches a SASLicenseCheck token by passing a new instance by reference to SAS_Authenticate,
 * wraps that call for async use, and checks the result.
 */
namespace Elnolin.Helper
{
    using System.Threading.Tasks;

    public static class TokenHelper
    {
        public static SASLicenseCheck.Token GetToken()
        {
            SASLicenseCheck.Token t = new SASLicenseCheck.Token();
            SASLicenseCheck.SASLicenseCheckProxy.SAS_Authenticate(ref t);
            return t;
        }

        public static async Task<SASLicenseCheck.Token> GetTokenAsync()
        {
            // Task.Run moves the blocking authentication off the caller's thread.
            return await Task.Run(() => GetToken());
        }

        public static bool IsValid(this SASLicenseCheck.Token token)
        {
            // Requires both the token and refresh token strings.
            return !string.IsNullOrEmpty(token.szToken) && !string.IsNullOrEmpty(token.szRefreshToken);
        }
    }
}
