/*
 * Kinds of action commands; only NoneCommand is explicit at 0, and the rest count up from 1.
 */
namespace BackItUp.Infrastructure.Models
{
    public enum ActionCommandType
    {
        NoneCommand = 0,
        ActionCommand,
        EditCommand, 
        DeleteCommand,
        BrowseTargetCommand,
        LogonCommand,
        DetailCommand,
    }
}
