namespace SelleVan
{
    /// <summary>
    /// The questions ContinueQueryHelper asks before going on; the name is the question's string
    /// key.
    /// </summary>
    public enum QueryType
    {
        Query2Wof,
        Query3Wof,
    }
}
