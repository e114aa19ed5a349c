/*
 * Holds the three level labels, "Level 1" through "Level 3", as constants.
 */
namespace Elnolin.Sdk.Helper
{
    public static class EventCategories
    {
        public const string LevelOne = "Level 1";
        public const string LevelTwo = "Level 2";
        public const string LevelThree = "Level 3";
    }
}
