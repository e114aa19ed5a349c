/*
 * Declares change kinds and an undo/redo contract; StartAction takes the kind of change, and
 * EndAction returns a bool and has isSingle default to true.
 */
namespace DorleRex.Timeline.ViewModels
{
    public enum UndoType
    {
        Create,
        Delete,
        PropertyChanged
    }

    public interface IUndoRedo
    {
        void Undo();
        void Redo();
        void AddUndoProperty(UndoProperty undoProperty);
        void ClearUndoProperty();
        void StartAction(UndoType type);
        bool EndAction(bool isSingle = true);
    }
}
