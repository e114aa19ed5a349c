/*
 * RemoveData = 0 is the only member and also the default value.
 */
namespace SelleVan.Editing.UndoRedo
{
    public enum UndoSegmentChangeType
    {
        RemoveData = 0,
    }
}
