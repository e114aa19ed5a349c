/*
 * Enumerates subtitle edit states and the kinds of undoable change.
 */
namespace DorleRex.Subtitle
{
    public enum EditStatus
    {
        None,
        Close,
        Ready,
        Open
    }

    public enum UndoType
    {
        Create,
        Delete,
        PropertyChanged
    }
}
