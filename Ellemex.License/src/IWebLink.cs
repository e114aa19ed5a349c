namespace Ellemex.License
{
    /// <summary>
    /// A web link of the licence data, resolved to an address for a culture.
    /// </summary>
    public interface IWebLink
    {
        string GetURL();
    }
}
