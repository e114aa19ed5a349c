/*
 * Enum of three result values, where Failure shares Error's value 2.
 */
namespace Elnolin.Plugin.FaceScannerLib
{
    public enum InitializeResultType
    {
        Undefined = 0,
        Success = 1,
        Error = 2,
        Failure = Error,
    }
}
