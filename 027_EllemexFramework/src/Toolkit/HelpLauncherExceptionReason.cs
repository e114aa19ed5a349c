namespace Ellemex.Framework.Toolkit
{
    /// <summary>
    /// Reason carried by a help launch failure: a missing file versus a launch error.
    /// </summary>
    public enum HelpLauncherExceptionReason
    {
        /// <summary>
        /// The help file could not be found
        /// </summary>
        HelpFileNotFound,

        /// <summary>
        /// Something went wrong while preparing to start/starting the 
        /// help application; e.g. a process launch error occured
        /// </summary>
        InternalError,

        /// <summary>
        /// The help application is not installed
        /// </summary>
        AppUnavailable,

        /// <summary>
        /// The help could not be loaded for security reasons
        /// </summary>
        SecurityViolation
    }
}
