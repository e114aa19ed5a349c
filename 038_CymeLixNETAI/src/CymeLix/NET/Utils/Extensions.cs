/*
 * Extension helpers that read the marshaled Error: one maps its response-header flags to a UI
 * error code, checking deprecation ahead of a busy server, and one tests for NoError.
 */
using CymeLix.NET.UIError;
using static CymeLix.NET.NativeLayer.AINativeWrapper;

namespace CymeLix.NET.Utils
{
    public static class Extensions
    {
        /// <summary>
        /// Reads the service's response header: a deprecated API or a busy server; otherwise Ok.
        /// </summary>
        public static UIErrorCode CheckResponseHeader(this Error error)
        {
            // When both flags are set, APIDeprecated wins.
            if (error.ResponseHeader.ApiDeprecated != 0)
            {
                return UIErrorCode.APIDeprecated;
            }

            if (error.ResponseHeader.ServerBusy != 0)
            {
                return UIErrorCode.ServerBusyPaid;
            }

            return UIErrorCode.Ok;
        }

        public static UIErrorCode CheckResponseHeader(this Error? error)
        {
            // A null Error, as UploadFile returns when no request was sent, counts as Ok.
            return error.HasValue ? error.Value.CheckResponseHeader() : UIErrorCode.Ok;
        }

        public static bool IsSuccessful(this Error error)
        {
            return error.Type == ErrorType.NoError;
        }

        public static bool IsNull(this object value)
        {
            return value == null;
        }
    }
}
