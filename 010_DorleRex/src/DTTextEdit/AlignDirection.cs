/*
 * Names the two directions, forward and back, for editor alignment.
 */
namespace DorleRex.DTTextEdit
{
    internal enum AlignDirection { Forward, Back };
}
