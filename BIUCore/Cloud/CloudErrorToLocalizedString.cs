using System;
using System.Net;
using Utilities.Common;

namespace BIUCore.Cloud
{
    /// <summary>
    /// The text shown for an error of a cloud operation.
    /// </summary>
    public static class CloudErrorToLocalizedString
    {
        /// <summary>No connection for a network error, else a failed sign-in.</summary>
        public static string GetLocalizedLoginError(Exception exception)
        {
            return ResourceProvider.LoadString(exception is WebException ? "IDS_NO_CONNECTED_NETWORK" : "IDS_REASON_OPERATION_SIGNIN_FAILED");
        }
    }
}
