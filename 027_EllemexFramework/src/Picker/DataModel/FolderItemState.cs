/*
 * Stages a folder item's contents can be in: not started, populating, ready, aborted or invalid.
 */
namespace Ellemex.Framework.Picker.DataModel
{
    enum FolderItemState
    {
        Initial,
        Populating,
        Ready,
        Aborted,
        Invalid,
    }
}
