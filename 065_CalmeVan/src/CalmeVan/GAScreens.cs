/*
 * Defines screen-name constants; only the main screen is listed.
 */
namespace CalmeVan
{
    public static class GAScreens
    {
        public const string MainScreen = "Main screen";
    }
}
