namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// Names the kinds of task that others look for among the active ones.
    /// </summary>
    public enum TaskId
    {
        None = 0,
        FileScanner,
        ThumbnailExtractionTask,
    }
}
