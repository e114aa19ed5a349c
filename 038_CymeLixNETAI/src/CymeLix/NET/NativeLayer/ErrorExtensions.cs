using CymeLix.NET.UIError;
using CymeLix.NET.Utils;
using static CymeLix.NET.NativeLayer.AINativeWrapper;

namespace CymeLix.NET.NativeLayer
{
    /// <summary>
    /// Reads a native-layer Error the way the programs show it: as a UI error code, or as one line
    /// for their logs.
    /// </summary>
    public static class ErrorExtensions
    {
        /// <summary>
        /// The response header (deprecated API, busy server) decides first; then the HTTP status
        /// (401/403 unauthorized, 402 no credits, 503 unavailable); then the error type.
        /// </summary>
        public static UIErrorCode ToUIErrorCode(this Error error)
        {
            UIErrorCode headerCode = error.CheckResponseHeader();
            if (headerCode != UIErrorCode.Ok)
            {
                return headerCode;
            }

            if (error.IsSuccessful())
            {
                return UIErrorCode.Ok;
            }

            switch (error.HttpStatusCode)
            {
                case 401:
                case 403:
                    return UIErrorCode.Unauthorized;
                case 402:
                    return UIErrorCode.NoEnoughCredits;
                case 503:
                    return UIErrorCode.ServiceUnavailable;
            }

            return error.Type == ErrorType.Server ? UIErrorCode.AIProcessFailed : UIErrorCode.Failed;
        }

        public static string ToDetailString(this Error error)
        {
            return string.Format("Type={0}, HttpStatusCode={1}, Description={2}, ApiDeprecated={3}, ServerBusy={4}",
                error.Type, error.HttpStatusCode, error.Description, error.ResponseHeader.ApiDeprecated, error.ResponseHeader.ServerBusy);
        }
    }
}
