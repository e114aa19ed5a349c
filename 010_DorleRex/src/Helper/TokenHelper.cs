/*
 * Fills a new Token through SASLicenseCheckProxy.SAS_Authenticate, either directly or on a
 * thread-pool task. IsValid requires both szToken and szRefreshToken to be non-empty.
 */
using System.Threading.Tasks;
using SASLicenseCheck;

namespace DorleRex.Helper
{
	public static class TokenHelper
	{
		public static Token GetToken()
		{
			Token t = new Token();

			SASLicenseCheckProxy.SAS_Authenticate(ref t);

			return t;
		}

		public static async Task<Token> GetTokenAsync()
		{
			return await Task.Run(() => { return GetToken(); });
		}

		public static bool IsValid(this Token token)
		{
			return !string.IsNullOrEmpty(token.szToken) && !string.IsNullOrEmpty(token.szRefreshToken);
		}
	}
}
