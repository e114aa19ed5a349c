namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// New face state
    /// </summary>
    public enum FaceState
    {
        /// <summary>
        /// Deleted, in library use only
        /// </summary>
        Deleted = -1,

        /// <summary>
        /// Undefined, in library use only
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Hidden
        /// </summary>
        Hidden = 1,

        /// <summary>
        /// Unnamed
        /// </summary>
        Unnamed = 2,

        /// <summary>
        /// Ignored
        /// </summary>
        Ignored = 3,

        /// <summary>
        /// State suggested
        /// </summary>
        Suggested = 4,

        /// <summary>
        /// Suggest pending, means the face is confirmed, but no confirm DB operation is executed.
        /// </summary>
        ConfirmSuggested = 5,

        /// <summary>
        /// Confirmed
        /// </summary>
        Confirmed = 6
    }
}
