/*
 * Ready-made button sets for dialogs, as arrays whose order is the listing order; YesNoCancel, for
 * example, is Yes, No, then Cancel.
 */
namespace Ellemex.Framework.UXLibrary.Controls
{
    /// <summary>
    /// Use Buttons has some useful constants for the predefined buttons.
    /// </summary>
    public static class UseButtons
    {
        /// <summary>
        /// Only the fields are readonly. Each array is one shared instance, so writing an element
        /// changes that set for every user.
        /// </summary>
        public static readonly PredefinedButtonId[] Ok = {
            PredefinedButtonId.Ok
        };

        public static readonly PredefinedButtonId[] YesNo = {
            PredefinedButtonId.Yes,
            PredefinedButtonId.No
        };

        public static readonly PredefinedButtonId[] YesNoCancel = {
            PredefinedButtonId.Yes,
            PredefinedButtonId.No,
            PredefinedButtonId.Cancel
        };

        public static readonly PredefinedButtonId[] OkCancel = {
            PredefinedButtonId.Ok,
            PredefinedButtonId.Cancel
        };

        public static readonly PredefinedButtonId[] RetryCancel = {
            PredefinedButtonId.Retry,
            PredefinedButtonId.Cancel
        };

        public static readonly PredefinedButtonId[] OkCancelTryAgain = {
            PredefinedButtonId.Ok,
            PredefinedButtonId.Cancel,
            PredefinedButtonId.TryAgain
        };

        /// <summary>
        /// The only set without Ok, Yes or No; Cancel is listed first here, while in the other sets
        /// it follows the main buttons.
        /// </summary>
        public static readonly PredefinedButtonId[] CancelTryContinue = {
            PredefinedButtonId.Cancel,
            PredefinedButtonId.TryAgain,
            PredefinedButtonId.Continue
        };
    }
}
