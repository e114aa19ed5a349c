namespace BIUCore.Models
{
    /// <summary>
    /// How the program talks to an online target: the maker's REST interface (signed in by OAuth
    /// or the maker's account) or WebDAV. The other spellings are the same value.
    /// </summary>
    public enum ServiceProtocol
    {
        None,
        RestApi,
        OAUTH = RestApi,
        Ellemex = RestApi,
        WebDav,
        WEBDAV = WebDav
    }
}
