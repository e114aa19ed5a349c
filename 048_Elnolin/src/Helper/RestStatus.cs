namespace Elnolin.Helper {
    /// <summary>
    /// An enumeration for the Rest Status for a REST call.
    /// </summary>
    public enum RestStatus {
        /// <summary>
        /// Unknown or Invalid Rest Status.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Device is not connected to MyEllemex Services or Internet.
        /// </summary>
        Unconnected = 1,

        /// <summary>
        /// Rest call returned successfully.
        /// </summary>
        Ok = 2,

        /// <summary>
        /// Rest call was processed successfully and the service succeeded, Error returned on failure.
        /// </summary>
        Failed = 3,

        /// <summary>
        /// Rest call was received, but operation failed.
        /// </summary>
        Error = 4,
    }
}
