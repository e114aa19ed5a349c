/*
 * Lists why file data changed: renamed, deleted or added.
 */
namespace Ellemex.Framework.Picker.DataModel
{
    internal enum FileDataChangedReason
    {
        Renamed,
        Deleted,
        Added
    }
}
