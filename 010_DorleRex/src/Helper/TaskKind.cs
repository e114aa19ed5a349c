/*
 * Task kinds; Undefined is the zero default, FrameStepping the only specific kind.
 */
namespace DorleRex.Helper
{
    internal enum TaskKind
    {
        Undefined,
        FrameStepping
    }
}
