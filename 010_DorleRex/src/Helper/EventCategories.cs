/*
 * Three category label strings naming levels one to three.
 */
namespace DorleRex.Helper
{
    public static class EventCategories
    {
        public const string LevelOne = "Level 1";
        public const string LevelTwo = "Level 2";
        public const string LevelThree = "Level 3";
    }
}
