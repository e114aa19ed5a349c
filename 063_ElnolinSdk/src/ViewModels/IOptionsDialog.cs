namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// Provides a status about the current state of an options dialog.
    /// </summary>
    public interface IOptionsDialog
    {
        /// <summary>
        /// Determines whether changes can be applied.
        /// </summary>
        /// <returns>
        /// True, if changes are valid; otherwise false.
        /// </returns>
        /// <remarks>
        /// Within the options dialog framework, this method is called
        /// to determine the dialogs state, to update some buttons depending
        /// on the valid state.
        /// </remarks>
        bool CanApply();

        /// <summary>
        /// Applies all made changes.
        /// </summary>
        void Apply();

        /// <summary>
        /// Reverts all (not applied) changes to the state before opening the dialog.
        /// </summary>
        void Revert();
    }
}
