/*
 * Fills EllemexOAuthEntity with fixed client settings; ConfigPath comes from
 * CommonSettings.FolderPath, which the OAuth provider creates if it is missing.
 */
using CalmeVan.Properties;

namespace CalmeVan.Account.OAuthEntity
{
    public class WindowsStoreAdapteToEllemexOAuthEntity : EllemexOAuthEntity
    {
        public WindowsStoreAdapteToEllemexOAuthEntity()
        {
            this.ClientName = "CalmeVanStore";
            this.ClientKey = "<client-key>";
            this.ClientSecret = "<client-secret>";
            this.RedirectUrl = "https://login.example/oauth/logout";
            this.ConfigPath = CommonSettings.FolderPath;
        }
    }
}
