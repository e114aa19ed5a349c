/*
 * Command-line command kinds, with None as the zero default.
 */
namespace DorleRex.Helper
{
    public enum CommandLineCommand
    {
        None,
        Open,
        Record,
        Help,
        SysTray
    }
}
