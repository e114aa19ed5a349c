/*
 * File scan outcomes: Success (0, the default), Failure and UserAbort.
 */
namespace Ellemex.Recode.Helper
{
    public enum FileScanResult
    {
        Success,
        Failure,
        UserAbort
    }
}
