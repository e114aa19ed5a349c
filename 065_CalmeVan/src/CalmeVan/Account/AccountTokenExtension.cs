/*
 * Treats a token as usable only when it exists and has a non-empty AccessToken.
 */
namespace CalmeVan.Account
{
    public static class AccountTokenExtension
    {
        public static bool IsValid(this AccountToken accountToken)
        {
            return accountToken != null && !string.IsNullOrEmpty(accountToken.AccessToken);
        }
    }
}
