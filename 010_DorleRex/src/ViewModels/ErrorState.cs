/*
 * File error states for media items, with NoError as the zero default.
 */
namespace DorleRex.ViewModels
{
    public enum ErrorState
    {
        NoError,
        FileCorrupt,
        FileLocked,
        FileNotFound,
        AccessDenied,
    }
}
