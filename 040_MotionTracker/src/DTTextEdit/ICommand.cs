/*
 * Defines an internal command contract with undo, redo, a marge step that takes another command,
 * and an emptiness test.
 */
namespace DTTextEdit
{
    internal interface ICommand
    {
        void undo();
        void redo();
        bool marge(ICommand a);
        bool isempty();
    }
}
