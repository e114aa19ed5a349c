namespace Utilities.WindowsAPI
{
    /// <summary>
    /// Win32 error codes (winerror.h) that the program's callers test for.
    /// </summary>
    public enum WinError
    {
        ERROR_SUCCESS = 0,
        NO_ERROR = 0,
        ERROR_ACCESS_DENIED = 5,
        ERROR_CANCELLED = 1223
    }
}
