/*
 * Enumerates the shell's special folders with explicit values that run without gaps from None at 0
 * to Windows at 44.
 */
namespace Ellemex.Framework.Toolkit.TreeProvider
{
    /// <summary>
    /// Lists all special folders of the shell
    /// </summary>
    public enum SpecialPlace
    {
        /// <summary>
        /// Zero is the default, so an unset value means the node is not a special folder.
        /// </summary>
        None = 0,
        AdminTools = 1,
        AltStartup = 2,
        AppData = 3,
        BitBucket = 4,
        CDBurnArea = 5,
        /// <summary>
        /// The Common entries name the all-users versions of shell folders.
        /// </summary>
        CommonAdminTools = 6,
        CommonAltStartup = 7,
        CommonAppData = 8,
        CommonDesktopDirectory = 9,
        CommonDocuments = 10,
        CommonFavorites = 11,
        CommonMusic = 12,
        CommonPictures = 13,
        CommonPrograms = 14,
        /// <summary>
        /// Programs carries 15 among the Common entries; the position in the list carries no
        /// meaning, only the explicit number does.
        /// </summary>
        Programs = 15,
        CommonStartMenu = 16,
        CommonStartup = 17,
        CommonTemplates = 18,
        CommonVideo = 19,
        ComputersNearMe = 20,
        Connections = 21,
        Controls = 22,
        Cookies = 23,
        Desktop = 24,
        MyComputer = 25,
        Favorites = 26,
        Fonts = 27,
        History = 28,
        InternetCache = 29,
        LocalAppData= 30,
        MyDocuments = 31,
        MyMusic = 32,
        MyPictures = 33,
        MyVideo = 34,
        NetHood = 35,
        Network = 36,
        PhotoAlbums = 37,
        Playlists = 38,
        Printers = 39,
        PrintHood = 40,
        Recent = 41,
        Resources = 42,
        System = 43,
        Windows = 44
    }
}
