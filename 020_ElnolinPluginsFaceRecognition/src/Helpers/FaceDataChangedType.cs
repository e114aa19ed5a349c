/*
 * Names the kinds of face and person change. No member sets a value, so the numbers run from zero
 * in the order declared, and reordering the members shifts them.
 */
namespace Elnolin.Plugins.FaceRecognition.Helpers
{
    /// <summary>
    /// What FaceOperations changed.
    /// </summary>
    public enum FaceDataChangedType
    {
        FaceChanged,
        FaceConfirmed,
        FaceDeleted,
        FaceModified,
        FaceReset,
        PersonAdded,
        PersonDeleted,
        PersonMerged,
        PersonModified,
        PersonRenamed,
        UnnamedFaceNamed,
        FaceUpdateOrInsert
    }
}
