/*
 * Contract for undoable commands: undo, redo, marge with another ICommand, and isempty.
 */
namespace DorleRex.DTTextEdit
{
    interface ICommand
    {
        void undo();

        void redo();

        bool marge(ICommand a);

        bool isempty();
    }
}
