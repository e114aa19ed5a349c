// Stand-in for the native LiveGuide's level enum: the six context values that LiveGuide keeps
// (four levels, the screen, the error value), under the names the Recode program reads them by.
namespace NeGuide
{
    public enum OperationLevel
    {
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        First = Level1,
        Middle = Level2,
        Last = Level3,
        OperationLevelRoot = Level1,
        OperationLevelParent = Level2,
        // The screen value: the end of the level path.
        CustomEnd = 5
    }
}
