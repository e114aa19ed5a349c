namespace CalmeVan.Account.OAuthEntity
{
    /// <summary>
    /// Settings passed to EllemexOAuthAccountProvider; ConfigPath must be a usable folder path
    /// because it is created if missing.
    /// </summary>
    public class EllemexOAuthEntity
    {
        public string ClientName { get; set; }
        public string ClientKey { get; set; }
        public string ClientSecret { get; set; }
        public string RedirectUrl { get; set; }
        public string ConfigPath { get; set; }
    }
}
