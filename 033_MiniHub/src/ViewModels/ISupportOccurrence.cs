namespace MiniHub.ViewModels
{
    /// <summary>
    /// An entry that counts how often it occurs among the items shown.
    /// </summary>
    public interface ISupportOccurrence
    {
        long Occurrence { get; set; }
    }
}
