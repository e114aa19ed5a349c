/*
 * Screen name constants; only the main screen is defined.
 */
namespace DorleRex.Helper
{
    public static class GAScreens
    {
        public const string MainScreen = "Main screen";
    }
}
