/*
 * Kinds of undoable change, with Create as zero and the default.
 */
namespace CalmeVan.ViewModels
{
    public enum UndoType
    {
        Create,
        Delete,
        MoveToFront,
        MoveToBack,
        PropertyChanged
    }
}
