namespace Elnolin.Sdk.Helper.BackItUp
{
    /// <summary>
    /// These code numbers are taken from the REST API protocol description.
    /// They should not change anymore. The consts are not translated and can be used 
    /// outside of their enum context (instead of the plain int values).
    /// </summary>
    public enum CallResult
    {
        /// <summary>
        /// Unknown = 0: the backend answered a code that this list doesn't hold (a call starts as Ok).
        /// </summary>
        Unknown = 0,
        Continue = 100,
        Ok = 200,
        Success = Ok,
        Created = 201,
        BadRequest = 400,
        Unauthorized = 401,
        Duplicated = 403,  // Yes, '403' seems wrong, but this what the backend has implemented.
        NotFound = 404,
        Conflict = 409,
        /// <summary>
        /// A value outside the HTTP range marks a call that never reached the backend.
        /// </summary>
        NoConnection = 1000, // This 1000 number is only used for this enum but not transferred by the backend protocol.
        NetworkError = NoConnection,
        InvalidConnection = NoConnection
    }
}
