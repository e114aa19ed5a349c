namespace Elnolin.Helper {
    /// <summary>
    /// Result state for a ripping job.
    /// </summary>
    public enum RippingResult {
        /// <summary>
        /// Ripping successful.
        /// </summary>
        Succeeded,

        /// <summary>
        /// Not implemented yet.
        /// </summary>
        InitializationFailed,

        /// <summary>
        /// Not implemented yet.
        /// </summary>
        TargetDriveFull,

        /// <summary>
        /// Not implemented yet.
        /// </summary>
        DiscReadError,

        /// <summary>
        /// Not implemented yet.
        /// </summary>
        DiscEjected,

        /// <summary>
        /// Not implemented yet.
        /// </summary>
        Aborted,

        /// <summary>
        /// Not implemented yet.
        /// </summary>
        InvalidOutputDirectory,
    }
}
