using System.Collections.Generic;

namespace MiniHub.Configuration
{
    /// <summary>
    /// The counting modes of the browser's playlist views, by view mode: the view mode itself
    /// counts without the offline files, "&lt;view mode&gt;$ViewAllMode$" counts all of them.
    /// </summary>
    public static class MiniHubConfiguration
    {
        private const string ViewAllModeSuffix = "$ViewAllMode$";

        private static readonly string[] PlaylistViewModes =
        {
            "MainViewMode.PhotoAlbum",
            "MainViewMode.VideoAlbum",
            "MainViewMode.MovieAlbum",
            "MainViewMode.TVShowAlbum",
            "MainViewMode.PlaylistEdit"
        };

        private static readonly Dictionary<string, PlaylistMode> playlistModeDict = CreatePlaylistModes();

        public static IDictionary<string, PlaylistMode> PlaylistModeDict
        {
            get { return playlistModeDict; }
        }

        private static Dictionary<string, PlaylistMode> CreatePlaylistModes()
        {
            var modes = new Dictionary<string, PlaylistMode>();
            foreach (var viewMode in PlaylistViewModes)
            {
                modes[viewMode] = new PlaylistMode(true);
                modes[viewMode + ViewAllModeSuffix] = new PlaylistMode(false);
            }

            return modes;
        }
    }
}
