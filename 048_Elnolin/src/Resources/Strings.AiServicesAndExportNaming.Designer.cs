namespace Elnolin.Resources {
    /// <summary>
    ///   A class for looking up localized strings.
    /// </summary>
    internal static partial class Strings {
        
        /// <summary>
        ///   Looks up a localized string similar to Save playlist as.
        /// </summary>
        public static string IDS_SAVE_PLAYLIST_AS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SAVE_PLAYLIST_AS");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Playlist.
        /// </summary>
        public static string IDS_PLAYLIST {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLAYLIST");
            }
        }

        /// <summary>
        /// Looks up a localized string similar to AI Services Update.
        /// </summary>
        public static string IDS_AI_SERVICES_UPDATE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_AI_SERVICES_UPDATE");
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Update Required.
        /// </summary>
        public static string IDS_UPDATE_REQUIRED {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPDATE_REQUIRED");
            }
        }

           /// <summary>
        /// Looks up a localized string similar to No internet connection..
        /// </summary>
        public static string IDS_NO_INTERNET_CONNECTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_NO_INTERNET_CONNECTION");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Thanks for your patience.
        /// </summary>
        public static string IDS_THANKS_FOR_YOUR_PATIENCE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_THANKS_FOR_YOUR_PATIENCE");
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Try again later.
        /// </summary>
        public static string IDS_TRY_AGAIN_LATER {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TRY_AGAIN_LATER");
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Got it!.
        /// </summary>
        public static string IDS_GOT_IT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_GOT_IT");
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Our server is in high demand..
        /// </summary>
        public static string IDS_SERVER_IN_HIGH_DEMAND {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SERVER_IN_HIGH_DEMAND");
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Service is Busy.
        /// </summary>
        public static string IDS_SERVICE_IS_BUSY {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SERVICE_IS_BUSY");
            }
        }

           /// <summary>
        /// Looks up a localized string similar to You're now signed in! Come back here anytime to check out the latest features;
        /// some already unlocked just for you..
        /// </summary>
        public static string IDS_SIGN_IN_DESCRIPTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SIGN_IN_DESCRIPTION");
            }
        }

        public static string IDS_UPLOAD_IMAGE_FAILED {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPLOAD_IMAGE_FAILED");
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to All Audio Files.
        /// </summary>
        public static string IDS_NORMALIZE_ALL_AUDIO_FILES
        {
            get
            {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_NORMALIZE_ALL_AUDIO_FILES");
            }
        }

        public static string IDS_TURN_ON_NORMALIZE
        {
            get
            {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TURN_ON_NORMALIZE");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Folder structure.
        /// </summary>
        public static string IDS_FOLDER_STRUCTURE
        {
            get
            {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_FOLDER_STRUCTURE");
            }
        }


        /// <summary>
        ///   Looks up a localized string similar to Artist/Album.
        /// </summary>
        public static string IDS_STRUCTURE_ARTIST_ALBUM
        {
            get
            {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_STRUCTURE_ARTIST_ALBUM");
            }
        }


        /// <summary>
        ///   Looks up a localized string similar to Artist.
        /// </summary>
        public static string IDS_STRUCTURE_ARTIST
        {
            get
            {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_STRUCTURE_ARTIST");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Album.
        /// </summary>
        public static string IDS_STRUCTURE_ALBUM
        {
            get
            {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_STRUCTURE_ALBUM");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to File naming.
        /// </summary>
        public static string IDS_FILE_NAMING
        {
            get
            {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_FILE_NAMING");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Track number – Artist – Title.
        /// </summary>
        public static string IDS_NAME_TRACK_ARTIST_TITLE
        {
            get
            {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_NAME_TRACK_ARTIST_TITLE");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Track number – Title – Artist.
        /// </summary>
        public static string IDS_NAME_TRACK_TITLE_ARTIST
        {
            get
            {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_NAME_TRACK_TITLE_ARTIST");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Artist – Title – Track number.
        /// </summary>
        public static string IDS_NAME_ARTIST_TITLE_TRACK
        {
            get
            {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_NAME_ARTIST_TITLE_TRACK");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Artist – Track number – Title.
        /// </summary>
        public static string IDS_NAME_ARTIST_TRACK_TITLE
        {
            get
            {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_NAME_ARTIST_TRACK_TITLE");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Title – Track number – Artist.
        /// </summary>
        public static string IDS_NAME_TITLE_TRACK_ARTIST
        {
            get
            {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_NAME_TITLE_TRACK_ARTIST");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Title – Artist – Track number.
        /// </summary>
        public static string IDS_NAME_TITLE_ARTIST_TRACK
        {
            get
            {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_NAME_TITLE_ARTIST_TRACK");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Title - Artist.
        /// </summary>
        public static string IDS_NAME_TITLE_ARTIST
        {
            get
            {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_NAME_TITLE_ARTIST");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Artist - Title.
        /// </summary>
        public static string IDS_NAME_ARTIST_TITLE
        {
            get
            {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_NAME_ARTIST_TITLE");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Track number - Title.
        /// </summary>
        public static string IDS_NAME_TRACK_TITLE
        {
            get
            {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_NAME_TRACK_TITLE");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Retain folder structure.
        /// </summary>
        public static string IDS_RETAIN_FOLDER_STRUCTURE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_RETAIN_FOLDER_STRUCTURE");
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Original time.
        /// </summary>
        public static string IDS_TIME_OFFSET {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TIME_OFFSET");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Apply new date and time to all files.
        /// </summary>
        public static string IDS_TIME_OFFSET_FOR_ALL {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TIME_OFFSET_FOR_ALL");
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Adjust the date and time seamlessly across one or multiple files..
        /// </summary>
        public static string IDS_CHANGE_DATE_TIME_TIP {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_CHANGE_DATE_TIME_TIP");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Library.
        /// </summary>
        public static string IDS_LIBRARY_TAB {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_LIBRARY_TAB");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Watched folders.
        /// </summary>
        public static string IDS_WATCHED_FOLDERS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_WATCHED_FOLDERS");
            }
        }
    }
}
