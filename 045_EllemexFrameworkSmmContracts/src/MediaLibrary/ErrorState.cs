namespace Ellemex.Framework.SmmContracts.MediaLibrary
{
    /// <summary>
    /// Why a media item can't be used. None is 0, so a default ErrorState means no error.
    /// </summary>
    public enum ErrorState
    {
        None,
        NoError = None,
        FileCorrupt,
        FileLocked,
        FileNotFound,
        AccessDenied,
    }
}
