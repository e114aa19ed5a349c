namespace BIUCore.Models
{
    /// <summary>
    /// The kind of server behind a custom WebDAV account.
    /// </summary>
    public enum WebDavCustomType
    {
        Unknown,
        NextCloud,
        Nextcloud,
        nextCloud,
        OwnCloud,
        ownCloud
    }
}
