namespace CymeLix.NET.UIError
{
    /// <summary>
    /// Codes shown to users; values are fixed integers, so existing numbers must not be reassigned.
    /// </summary>
    public enum UIErrorCode: int 
    {
        /// <summary>
        /// Zero means success; every nonzero value is a failure.
        /// </summary>
        Ok = 0,                           // No error
        Failed = 1,                       // Generic error
        Unauthorized = 2,                 // Unauthorized operation
        NoEnoughCredits = 3,              // Insufficient credits
        AIProcessFailed = 4,              // Failed to process AI request
        ServiceUnavailable = 5,           // Service is unavailable
        APIDeprecated = 6,                // API version is deprecated
        ServerBusyPaid = 7,               // Server busy for paid users
        // The names the hub's AI task manager (048) reads the same codes by.
        Deprecated = APIDeprecated,
        ServerBusy = ServerBusyPaid,
    }
}
