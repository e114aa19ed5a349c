/*
 * Maps a WebDAV client error to a job error code: no error means success, no connection and
 * unauthorized get their own codes, and every other value becomes a generic failure.
 */
using BIUCore.Error;
using WebDav;

namespace BIUCore.Cloud.WebDav
{
    /// <summary>
    /// The job error that a WebDAV error stands for.
    /// </summary>
    public static class WebDavErrorConverter
    {
        public static ErrorCode ConvertToErrorCode(WebDavError error)
        {
            switch (error)
            {
                case WebDavError.None:
                    return ErrorCode.E_SUCCESS;
                case WebDavError.EmptyInternetConnection:
                    return ErrorCode.NetworkNotConnected;
                case WebDavError.Unauthorized:
                    return ErrorCode.BACKUP_ACCESS_DENIED;
                default:
                    return ErrorCode.E_FAIL;
            }
        }
    }
}
