namespace Elnolin.Core.Api.Helper
{
    /// <summary>
    /// The error codes of the account service's REST answers (RestError.Code). No code is named
    /// anywhere, so none is listed.
    /// </summary>
    public enum RestErrorCode
    {
    }
}
