/*
 * Lists burning sub-actions; None is 0, and the eight others run from 1 to 8.
 */
namespace Elnolin.Sdk.Helper.Burning
{
    public enum LevelThree
    {
        None = 0,
        HandoverTo,
        AddItems,
        RemoveItems,
        NewFolder,
        LevelUp,
        CopyCDDisc,
        CopyDVDDisc,
        CopyBDDisc
    }
}
