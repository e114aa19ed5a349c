namespace Ellemex.Framework.UXLibrary.Controls
{
    /// <summary>
    /// ID of the Buttons
    /// </summary>
    public enum PredefinedButtonId
    {
        /// <summary>
        /// Ok button.
        /// </summary>
        Ok = 0,
        /// <summary>
        /// Button to cancel an operation.
        /// </summary>
        Cancel = 1,
        /// <summary>
        /// Button to retry an operation.
        /// </summary>
        Retry = 2,
        /// <summary>
        /// Button to confirm an operation.
        /// </summary>
        Yes = 3,
        /// <summary>
        /// Button to reject an operation.
        /// </summary>
        No = 4,
        /// <summary>
        /// Button to abort an operation.
        /// </summary>
        Abort = 5,
        /// <summary>
        /// Button to retry an operation.
        /// </summary>
        TryAgain = 6,
        /// <summary>
        /// Button to continue an operation.
        /// </summary>
        Continue = 7,
        /// <summary>
        /// The Ok button, under the name some callers use.
        /// </summary>
        OkId = Ok,
        /// <summary>
        /// The Cancel button, under the name some callers use.
        /// </summary>
        CancelButton = Cancel,
        /// <summary>
        /// The No button, under the name some callers use.
        /// </summary>
        No_2 = No,
    }
}
