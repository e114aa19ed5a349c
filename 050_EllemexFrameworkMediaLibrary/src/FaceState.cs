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
        Confirmed = 6,

        /// <summary>
        /// An unnamed face that the user confirmed as a face of its own.
        /// </summary>
        ConfirmedUnnamedFace = 7,

        /// <summary>
        /// A face whose place another face of the same person took.
        /// </summary>
        ReplacedFace = 8,

        /// <summary>
        /// A face that came with a share.
        /// </summary>
        FromShareFace = 9,

        // The names the face views use for the states above.
        Face = Confirmed,
        Face_Confirm = Confirmed,
        Named = Confirmed,
        NamePerson = Confirmed,
        OutFace = Confirmed,
        Face_ConfirmUnlinked = FromShareFace,
        CandidateFace = Suggested,
        FaceCandidate = Suggested,
        Face_Suggest = Suggested,
        Face_Any = Suggested,
        SuggestedPerson = Suggested,
        UnnamedPerson = Unnamed,
        UnConfirmed = Unnamed,
        UnnamedFace = Unnamed,
        NoMatch = Ignored,
        NoFace = Undefined,
        // The names the face scanner uses: a new face row (state 0) waits for recognition.
        None = Undefined,
        Pending = Undefined,
        PendingRecognition = Undefined,
        PendingFaceCreation = Undefined,
        PendingUpgradeToFaceCreation = Undefined,
        Removed = Deleted
    }
}
