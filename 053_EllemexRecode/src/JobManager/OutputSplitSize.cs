
namespace Ellemex.Recode.JobManager
{
    /// <summary>
    /// The size in MB that the output is split at. Special takes the size entered (the
    /// attribute's number); Disabled doesn't split.
    /// </summary>
    public enum OutputSplitSize
    {
        Undefined = 0,
        Special = 1,
        Disabled = -1,
        FSS_700M = 700
    }
}
