
namespace Ellemex.Recode.CommonContracts
{
    public enum ProgressedOperationResult
    {
        Aborted,
        Pending,
        Completed,
        Error
    }
}
