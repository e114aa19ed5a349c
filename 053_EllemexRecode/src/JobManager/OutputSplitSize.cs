
namespace Ellemex.Recode.JobManager
{
    public enum OutputSplitSize
    {
        Undefined,
        Special,
        Disabled,
        FSS_700M
    }
}
