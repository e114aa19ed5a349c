namespace CalmeVan.Account.OAuthEntity
{
    public class EllemexStartOAuthEntity
    {
        public string ClientId { get; }
        public string ClientKey { get; }

        public EllemexStartOAuthEntity()
        {
            // Fixed identifiers that EllemexStartAccountProvider passes to the license-check
            // library.
            this.ClientId = "<client-id>";
            this.ClientKey = "<client-key>";
        }
    }
}
