namespace Elnolin.Helper {
    /// <summary>
    /// State of a ripping operation.
    /// </summary>
    public enum RippingState {
        /// <summary>
        /// Stopped ripping.
        /// </summary>
        Stopped,

        /// <summary>
        /// Ripping in process of initialization at the moment.
        /// </summary>
        Initializing,

        /// <summary>
        /// Ripping process gets initialized.
        /// </summary>
        Initialized,

        /// <summary>
        /// Ripping was paused.
        /// </summary>
        Paused,

        /// <summary>
        /// Ripping is in pending state.
        /// </summary>
        Pending,

        /// <summary>
        /// Ripping was started.
        /// </summary>
        Running,
    }
}
