namespace Elnolin.Helper.PlayTo {
    /// <summary>
    /// Indicates different states of error handling.
    /// </summary>
    enum ErrorHandlingState {
        /// <summary>
        /// There is no active error handling process.
        /// </summary>
        None = 0,

        /// <summary>
        /// Some message box is being displayed.
        /// </summary>
        MessageBoxActive,

        /// <summary>
        /// Player is trying to handle possible errors in configurable intervals.
        /// </summary>
        TryingToHandle
    }
}
