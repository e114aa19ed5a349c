namespace WebDav
{
    /// <summary>
    /// Why a WebDAV call failed.
    /// </summary>
    public enum WebDavError
    {
        None,
        EmptyInternetConnection,
        Unauthorized
    }
}
