using CalmeVan.NativeWrapper;

namespace CalmeVan.License
{
    /// <summary>
    /// The signed-in account's token, as the account library fills it (as 010's TokenHelper gets it).
    /// </summary>
    public static class LicenseHelper
    {
        public static Token GetToken()
        {
            Token t = new Token();

            SASLicenseCheckWrapper.SAS_Authenticate(ref t);

            return t;
        }
    }
}
