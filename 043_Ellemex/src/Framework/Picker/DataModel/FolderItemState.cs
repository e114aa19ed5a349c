/*
 * Folder item states: initial, populating, ready, aborted or invalid.
 */
namespace Ellemex.Framework.Picker.DataModel
{
    internal enum FolderItemState
    {
        Initial,
        Populating,
        Ready,
        Aborted,
        Invalid
    }
}
