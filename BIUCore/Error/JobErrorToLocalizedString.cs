using Utilities.Common;

namespace BIUCore.Error
{
    /// <summary>
    /// The text shown for a job error: the string of id IDS_ERRORCODE_ and the code's name (the
    /// id itself where the table has no text), none for success.
    /// </summary>
    public static class JobErrorToLocalizedString
    {
        public static string GetLocalizedError(ErrorCode code)
        {
            if (code == ErrorCode.E_SUCCESS)
                return string.Empty;
            if (code == ErrorCode.NetworkNotConnected)
                return ResourceProvider.LoadString("IDS_NO_CONNECTED_NETWORK");
            return ResourceProvider.LoadString("IDS_ERRORCODE_" + code);
        }
    }
}
