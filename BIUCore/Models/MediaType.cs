namespace BIUCore.Models
{
    /// <summary>
    /// The kinds of files a backup source takes.
    /// </summary>
    public enum MediaType
    {
        All
    }
}
