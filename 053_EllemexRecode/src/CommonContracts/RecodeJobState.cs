
namespace Ellemex.Recode.CommonContracts
{
    public enum RecodeJobState
    {
        Importing,
        Running,
        Pending,
        WAITING
    }
}
