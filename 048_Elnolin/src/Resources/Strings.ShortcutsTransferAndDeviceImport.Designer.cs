namespace Elnolin.Resources {
    using Elnolin.Sdk.Resources;


    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal static partial class Strings {
        
        /// <summary>
        ///   Looks up a localized string similar to Ctrl+D.
        /// </summary>
        public static string IDS_KEYSHORTCUT_CtrlD {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_CtrlD");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ctrl+E.
        /// </summary>
        public static string IDS_KEYSHORTCUT_CtrlE {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_CtrlE");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ctrl+F.
        /// </summary>
        public static string IDS_KEYSHORTCUT_CtrlF {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_CtrlF");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ctrl+G.
        /// </summary>
        public static string IDS_KEYSHORTCUT_CtrlG {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_CtrlG");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ctrl+I.
        /// </summary>
        public static string IDS_KEYSHORTCUT_CtrlI {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_CtrlI");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Ctrl+M.
        /// </summary>
        public static string IDS_KEYSHORTCUT_CtrlM {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_CtrlM");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ctrl+N.
        /// </summary>
        public static string IDS_KEYSHORTCUT_CtrlN {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_CtrlN");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ctrl+O.
        /// </summary>
        public static string IDS_KEYSHORTCUT_CtrlO {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_CtrlO");
            }
        }
         
        /// <summary>
        ///   Looks up a localized string similar to Ctrl+R.
        /// </summary>
        public static string IDS_KEYSHORTCUT_CtrlR {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_CtrlR");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ctrl+Shift+R.
        /// </summary>
        public static string IDS_KEYSHORTCUT_CtrlShiftR {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_CtrlShiftR");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ctrl+Shift+S.
        /// </summary>
        public static string IDS_KEYSHORTCUT_CtrlShiftS {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_CtrlShiftS");
            }
        }
       
        /// <summary>
        ///   Looks up a localized string similar to Shift+S.
        /// </summary>
        public static string IDS_KEYSHORTCUT_ShiftS {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_ShiftS");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ctrl+T.
        /// </summary>
        public static string IDS_KEYSHORTCUT_CtrlT {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_CtrlT");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ctrl+W.
        /// </summary>
        public static string IDS_KEYSHORTCUT_CtrlW {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_CtrlW");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ctrl+Y.
        /// </summary>
        public static string IDS_KEYSHORTCUT_CtrlY {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_CtrlY");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ctrl+Z.
        /// </summary>
        public static string IDS_KEYSHORTCUT_CtrlZ {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_CtrlZ");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ctrl+Enter.
        /// </summary>
        public static string IDS_KEYSHORTCUT_CtrlEnter {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_CtrlEnter");
            }
        }
         
        /// <summary>
        ///   Looks up a localized string similar to A.
        /// </summary>
        public static string IDS_KEYSHORTCUT_A {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_A");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to B.
        /// </summary>
        public static string IDS_KEYSHORTCUT_B {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_B");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to C.
        /// </summary>
        public static string IDS_KEYSHORTCUT_C {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_C");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to D.
        /// </summary>
        public static string IDS_KEYSHORTCUT_D {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_D");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E.
        /// </summary>
        public static string IDS_KEYSHORTCUT_E {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_E");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to F.
        /// </summary>
        public static string IDS_KEYSHORTCUT_F {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_F");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to G.
        /// </summary>
        public static string IDS_KEYSHORTCUT_G {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_G");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to L.
        /// </summary>
        public static string IDS_KEYSHORTCUT_L {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_L");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to O.
        /// </summary>
        public static string IDS_KEYSHORTCUT_O {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_O");
            }
        }
 
        /// <summary>
        ///   Looks up a localized string similar to P.
        /// </summary>
        public static string IDS_KEYSHORTCUT_P {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_P");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Q.
        /// </summary>
        public static string IDS_KEYSHORTCUT_Q {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_Q");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to R.
        /// </summary>
        public static string IDS_KEYSHORTCUT_R {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_R");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to S.
        /// </summary>
        public static string IDS_KEYSHORTCUT_S {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_S");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to T.
        /// </summary>
        public static string IDS_KEYSHORTCUT_T {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_T");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to V.
        /// </summary>
        public static string IDS_KEYSHORTCUT_V {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_V");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to X.
        /// </summary>
        public static string IDS_KEYSHORTCUT_X {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_X");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Up.
        /// </summary>
        public static string IDS_KEYSHORTCUT_Up {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_Up");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Down.
        /// </summary>
        public static string IDS_KEYSHORTCUT_Down {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_Down");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ctrl+Up.
        /// </summary>
        public static string IDS_KEYSHORTCUT_CtrlUp {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_CtrlUp");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ctrl+Down.
        /// </summary>
        public static string IDS_KEYSHORTCUT_CtrlDown {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_CtrlDown");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pg Up.
        /// </summary>
        public static string IDS_KEYSHORTCUT_PgUp {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_PgUp");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pg Down.
        /// </summary>
        public static string IDS_KEYSHORTCUT_PgDown {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_PgDown");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ctrl+Pg Up.
        /// </summary>
        public static string IDS_KEYSHORTCUT_CtrlPgUp {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_CtrlPgUp");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ctrl+Pg Down.
        /// </summary>
        public static string IDS_KEYSHORTCUT_CtrlPgDown {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_CtrlPgDown");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Left.
        /// </summary>
        public static string IDS_KEYSHORTCUT_Left {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_Left");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Right.
        /// </summary>
        public static string IDS_KEYSHORTCUT_Right {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_Right");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ctrl+Left.
        /// </summary>
        public static string IDS_KEYSHORTCUT_CtrlLeft {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_CtrlLeft");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ctrl+Right.
        /// </summary>
        public static string IDS_KEYSHORTCUT_CtrlRight {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_CtrlRight");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Escape.
        /// </summary>
        public static string IDS_KEYSHORTCUT_Escape {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_Escape");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to +.
        /// </summary>
        public static string IDS_KEYSHORTCUT_Add {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_Add");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to -.
        /// </summary>
        public static string IDS_KEYSHORTCUT_Subtract {
            get {
                return StringLoader.LoadString("IDS_KEYSHORTCUT_Subtract");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to To create disc with current configuration you will first need to export the project to disc image file or to hard-drive, in Ellemex Patterns &amp; Content. Continue?.
        ///</summary>
        public static string IDS_DIALOG_LEAVEPUBLISH_MESSAGE {
            get {
                return StringLoader.LoadString("IDS_DIALOG_LEAVEPUBLISH_MESSAGE");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No Matches.
        /// </summary>
        public static string IDS_NO_MATCHES {
            get {
                return StringLoader.LoadString("IDS_NO_MATCHES");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please check your spelling and try different keywords..
        /// </summary>
        public static string IDS_NO_MATCHES_CONTENT {
            get {
                return StringLoader.LoadString("IDS_NO_MATCHES_CONTENT");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Region A.
        /// </summary>
        public static string IDS_BD_REGION_A {
            get {
                return StringLoader.LoadString("IDS_BD_REGION_A");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Region B.
        /// </summary>
        public static string IDS_BD_REGION_B {
            get {
                return StringLoader.LoadString("IDS_BD_REGION_B");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Region C.
        /// </summary>
        public static string IDS_BD_REGION_C {
            get {
                return StringLoader.LoadString("IDS_BD_REGION_C");
            }
        }
        
        /// <summary>
        ///  Loads a localized string similar to Some files were unavailable while synchronizing.
        /// </summary>
        public static string IDS_MEDIATRANSFER_FILE_UNAVAILABLE {
            get {
                return StringLoader.LoadString("IDS_MEDIATRANSFER_FILE_UNAVAILABLE");
            }
        }

        /// <summary>
        ///  Loads a localized string similar to No space on the device.
        /// </summary>
        public static string IDS_MEDIATRANSFER_DEVICE_SPACEFULL {
            get {
                return StringLoader.LoadString("IDS_MEDIATRANSFER_DEVICE_SPACEFULL");
            }

        }

        /// <summary>
        ///  Loads a localized string similar to Codec not been supported.
        /// </summary>
        public static string IDS_MEDIATRANSFER_CODEC_UNSUPPORTED {
            get {
                return StringLoader.LoadString("IDS_MEDIATRANSFER_CODEC_UNSUPPORTED");
            }

        }

        /// <summary>
        ///  Loads a localized string similar to Source code might be broken.
        /// </summary>
        public static string IDS_MEDIATRANSFER_TRANSCODERFAILED_FILEBROKEN {
            get {
                return StringLoader.LoadString("IDS_MEDIATRANSFER_TRANSCODERFAILED_FILEBROKEN");
            }
        }

        /// <summary>
        ///   Loads a localized string similar to Copying was interrupted.
        /// </summary>
        public static string IDS_MEDIATRANSFER_TASK_UNFINISHED {
            get {
                return StringLoader.LoadString("IDS_MEDIATRANSFER_TASK_UNFINISHED");
            }
        }
        
        /// <summary>
        ///   Loads a localized string similar to Files are not accessible to import..
        /// </summary>
        public static string IDS_MEDIATRANSFER_INCLUDE_UNAVAILABLE_FILES {
            get {
                return StringLoader.LoadString("IDS_MEDIATRANSFER_INCLUDE_UNAVAILABLE_FILES");
            }
        }
        
        /// <summary>
        ///  Loads a localized string similar to Not Copied.
        /// </summary>
        public static string IDS_MEDIATRANSFER_COPY_FAILED {
            get {
                return StringLoader.LoadString("IDS_MEDIATRANSFER_COPY_FAILED");
            }
        }
        
        /// <summary>
        ///  Loads a localized string similar to Copied.
        /// </summary>
        public static string IDS_MEDIATRANSFER_COPY_SUCCESS {
            get {
                return StringLoader.LoadString("IDS_MEDIATRANSFER_COPY_SUCCESS");
            }
        }
        
        /// <summary>
        ///  Loads a localized string similar to Skipped.
        /// </summary>
        public static string IDS_MEDIATRANSFER_COPY_SKIP {
            get {
                return StringLoader.LoadString("IDS_MEDIATRANSFER_COPY_SKIP");
            }
        }
        
        /// <summary>
        ///  Loads a localized string similar to Not Copied.
        /// </summary>
        public static string IDS_MEDIATRANSFER_COPY_CANCELED {
            get {
                return StringLoader.LoadString("IDS_MEDIATRANSFER_COPY_CANCELED");
            }
        }
        
        /// <summary>
        ///  Loads a localized string similar to Already Exists.
        /// </summary>
        public static string IDS_MEDIATRANSFER_FILE_EXIST {
            get {
                return StringLoader.LoadString("IDS_MEDIATRANSFER_FILE_EXIST");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Files with the same name already exists.
        /// </summary>
        public static string IDS_MEDIATRANSFER_FILE_EXIST_OPERATION {
            get {
                return StringLoader.LoadString("IDS_MEDIATRANSFER_FILE_EXIST_OPERATION");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Path too long for destination.
        /// </summary>
        public static string IDS_MEDIATRANSFER_DEVICE_PATH_TOO_LONG {
            get {
                return StringLoader.LoadString("IDS_MEDIATRANSFER_DEVICE_PATH_TOO_LONG");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is not enough space on your drive at Beginning.
        /// </summary>
        public static string IDS_IMPORT_LOW_SYSTEM_PARTITION_SPACE_AT_BEGINNING {
            get {
                return StringLoader.LoadString("IDS_IMPORT_LOW_SYSTEM_PARTITION_SPACE_AT_BEGINNING");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is not enough space on your drive in Progress.
        /// </summary>
        public static string IDS_IMPORT_LOW_SYSTEM_PARTITION_SPACE_IN_PROGRESS {
            get {
                return StringLoader.LoadString("IDS_IMPORT_LOW_SYSTEM_PARTITION_SPACE_IN_PROGRESS");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is not enough space on your drive.
        /// </summary>
        public static string IDS_IMPORT_LOCAL_DISK_NOT_ENOUGH_SPACE {
            get {
                return StringLoader.LoadString("IDS_IMPORT_LOCAL_DISK_NOT_ENOUGH_SPACE");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to iTunes Playlist.
        /// </summary>
        public static string IDS_ITUNES_PLAYLIST_TITLE {
            get {
                return StringLoader.LoadString("IDS_ITUNES_PLAYLIST_TITLE");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Music.
        /// </summary>
        public static string IDS_ITUNES_PLAYLIST_MUSIC {
            get {
                return StringLoader.LoadString("IDS_ITUNES_PLAYLIST_MUSIC");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sync to iTunes.
        /// </summary>
        public static string IDS_ITUNES_PLAYLIST_SYNC {
            get {
                return StringLoader.LoadString("IDS_ITUNES_PLAYLIST_SYNC");
            }
        }
        
        /// <summary>
        ///  Loads a localized string similar to iTunes Playlist Sync.
        /// </summary>
        public static string IDS_ITUNES_PLAYLIST_SYNC_DIALOG_TITLE {
            get {
                return StringLoader.LoadString("IDS_ITUNES_PLAYLIST_SYNC_DIALOG_TITLE");
            }
        }
        
        /// <summary>
        ///  Loads a localized string similar to Copying selected files to iTunes ...
        /// </summary>
        public static string IDS_ITUNES_PLAYLIST_SYNC_DIALOG_DETAIL {
            get {
                return StringLoader.LoadString("IDS_ITUNES_PLAYLIST_SYNC_DIALOG_DETAIL");
            }
        }
        
        /// <summary>
        ///  Loads a localized string similar to Do not disconnect your device from your computer while synchronizing.
        /// </summary>
        public static string IDS_ITUNES_PLAYLIST_SYNC_DIALOG_TEXT {
            get {
                return StringLoader.LoadString("IDS_ITUNES_PLAYLIST_SYNC_DIALOG_TEXT");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Synchronizing selected files to iTunes was successful..
        /// </summary>
        public static string IDS_ITUNES_PLAYLIST_SYNC_SUCCESS {
            get {
                return StringLoader.LoadString("IDS_ITUNES_PLAYLIST_SYNC_SUCCESS");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Synchronizing selected files to iTunes was not successful.
        /// </summary>
        public static string IDS_ITUNES_PLAYLIST_SYNC_FAILED {
            get {
                return StringLoader.LoadString("IDS_ITUNES_PLAYLIST_SYNC_FAILED");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Converting could not finished.
        /// </summary>
        public static string IDS_ITUNES_PLAYLIST_SYNC_TRANSCODER_FAILED {
            get {
                return StringLoader.LoadString("IDS_ITUNES_PLAYLIST_SYNC_TRANSCODER_FAILED");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Some files were unavailable while synchronizing.
        /// </summary>
        public static string IDS_ITUNES_PLAYLIST_SYNC_UNAVAILABLE_FAILED {
            get {
                return StringLoader.LoadString("IDS_ITUNES_PLAYLIST_SYNC_UNAVAILABLE_FAILED");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Synchronizing was interrupted by
        ///the user.
        /// </summary>
        public static string IDS_ITUNES_PLAYLIST_SYNC_UNFINISHED {
            get {
                return StringLoader.LoadString("IDS_ITUNES_PLAYLIST_SYNC_UNFINISHED");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Synchronizing was canceled by the user.
        /// </summary>
        public static string IDS_ITUNES_PLAYLIST_SYNC_CANCELED {
            get {
                return StringLoader.LoadString("IDS_ITUNES_PLAYLIST_SYNC_CANCELED");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Video.
        /// </summary>
        public static string IDS_ITUNES_PLAYLIST_VIDEO {
            get {
                return StringLoader.LoadString("IDS_ITUNES_PLAYLIST_VIDEO");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to My Videos.
        /// </summary>
        public static string IDS_ITUNES_MY_VIDEOS {
            get {
                return StringLoader.LoadString("IDS_ITUNES_MY_VIDEOS");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Synchronize selected files to iTunes.
        /// </summary>
        public static string IDS_ITUNES_OPTIONDLG_LIBRARY_ENABLE {
            get {
                return StringLoader.LoadString("IDS_ITUNES_OPTIONDLG_LIBRARY_ENABLE");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do not synchronize selected files to iTunes.
        /// </summary>
        public static string IDS_ITUNES_OPTIONDLG_LIBRARY_FORCE_DISABLE {
            get {
                return StringLoader.LoadString("IDS_ITUNES_OPTIONDLG_LIBRARY_FORCE_DISABLE");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy File to My Videos And My Music.
        /// </summary>
        public static string IDS_COPYTO_DIALOG_TITLE {
            get {
                return StringLoader.LoadString("IDS_COPYTO_DIALOG_TITLE");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copying files to folder.
        /// </summary>
        public static string IDS_COPYTO_DIALOG_CAPTION {
            get {
                return StringLoader.LoadString("IDS_COPYTO_DIALOG_CAPTION");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Copy File to My Videos And My Music.
        /// </summary>
        public static string IDS_OPTIONDLG_WINDOWS_MEDIA_PLAYER_LIBRARY_ENABLE {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_WINDOWS_MEDIA_PLAYER_LIBRARY_ENABLE");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do not save file to My Videos And My Music.
        /// </summary>
        public static string IDS_OPTIONDLG_WINDOWS_MEDIA_PLAYER_LIBRARY_FORCE_DISABLE {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_WINDOWS_MEDIA_PLAYER_LIBRARY_FORCE_DISABLE");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete the selected file from your device?.
        /// </summary>
        public static string IDS_DEVICE_DELETEDIALOG_SINGLEFILE_TITLE {
            get {
                return StringLoader.LoadString("IDS_DEVICE_DELETEDIALOG_SINGLEFILE_TITLE");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file will be completely removed from your device..
        /// </summary>
        public static string IDS_DEVICE_DELETEDIALOG_SINGLEFILE_CONTENT {
            get {
                return StringLoader.LoadString("IDS_DEVICE_DELETEDIALOG_SINGLEFILE_CONTENT");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete the selected files from your device?.
        /// </summary>
        public static string IDS_DEVICE_DELETEDIALOG_MULTIPLEFILES_TITLE {
            get {
                return StringLoader.LoadString("IDS_DEVICE_DELETEDIALOG_MULTIPLEFILES_TITLE");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The files will be completely removed from your device..
        /// </summary>
        public static string IDS_DEVICE_DELETEDIALOG_MULTIPLEFILES_CONTENT {
            get {
                return StringLoader.LoadString("IDS_DEVICE_DELETEDIALOG_MULTIPLEFILES_CONTENT");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Failed to delete the files.
        /// </summary>
        public static string IDS_DEVICE_DELETEDFAILEDIALOG_TITLE {
            get {
                return StringLoader.LoadString("IDS_DEVICE_DELETEDFAILEDIALOG_TITLE");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please read the error details later for detail..
        /// </summary>
        public static string IDS_DEVICE_DELETEDFAILEDIALOG_CONTENT {
            get {
                return StringLoader.LoadString("IDS_DEVICE_DELETEDFAILEDIALOG_CONTENT");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Files are not deleted due to failing..
        /// </summary>
        public static string IDS_DEVICE_DELETEDFAILEDIALOG_DELETEFAILED {
            get {
                return StringLoader.LoadString("IDS_DEVICE_DELETEDFAILEDIALOG_DELETEFAILED");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File not found..
        /// </summary>
        public static string IDS_DEVICE_DELETEDFAILEDIALOG_FILENOTFOUND {
            get {
                return StringLoader.LoadString("IDS_DEVICE_DELETEDFAILEDIALOG_FILENOTFOUND");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Access Denied..
        /// </summary>
        public static string IDS_DEVICE_DELETEDFAILEDIALOG_ACCESSDENIED {
            get {
                return StringLoader.LoadString("IDS_DEVICE_DELETEDFAILEDIALOG_ACCESSDENIED");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete files from device.
        /// </summary>
        public static string IDS_DEVICE_DELETE_FILES_FROM_DEVICE {
            get {
                return StringLoader.LoadString("IDS_DEVICE_DELETE_FILES_FROM_DEVICE");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name:.
        /// </summary>
        public static string IDS_DEVICE_INFORMATION_NAME {
            get {
                return StringLoader.LoadString("IDS_DEVICE_INFORMATION_NAME");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Storage Location:.
        /// </summary>
        public static string IDS_DEVICE_INFORMATION_STORAGELOCATION {
            get {
                return StringLoader.LoadString("IDS_DEVICE_INFORMATION_STORAGELOCATION");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Capacity:.
        /// </summary>
        public static string IDS_DEVICE_INFORMATION_CAPACITY {
            get {
                return StringLoader.LoadString("IDS_DEVICE_INFORMATION_CAPACITY");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Used Capacity:.
        /// </summary>
        public static string IDS_DEVICE_INFORMATION_USED_CAPACITY {
            get {
                return StringLoader.LoadString("IDS_DEVICE_INFORMATION_USED_CAPACITY");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device Option:.
        /// </summary>
        public static string IDS_DEVICE_INFORMATION_DEVICEOPTION {
            get {
                return StringLoader.LoadString("IDS_DEVICE_INFORMATION_DEVICEOPTION");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Other.
        /// </summary>
        public static string IDS_DEVICE_INFORMATION_SPACE_OTHER {
            get {
                return StringLoader.LoadString("IDS_DEVICE_INFORMATION_SPACE_OTHER");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Free.
        /// </summary>
        public static string IDS_DEVICE_INFORMATION_SPACE_FREE {
            get {
                return StringLoader.LoadString("IDS_DEVICE_INFORMATION_SPACE_FREE");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Install &amp; Authorize Plallback Engine.
        /// </summary>
        public static string IDS_DEVICE_INFORMATION_NOPLUGINLICENSE_PLUGINLINK {
            get {
                return StringLoader.LoadString("IDS_DEVICE_INFORMATION_NOPLUGINLICENSE_PLUGINLINK");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to It seems that the Apple Devices is not installed on your PC. Please download it from the Microsoft Store.
        /// </summary>
        public static string IDS_DEVICE_INFORMATION_APPLE_NOT_ACCESSABLE {
            get {
                return StringLoader.LoadString("IDS_DEVICE_INFORMATION_APPLE_NOT_ACCESSABLE");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download.
        /// </summary>
        public static string IDS_DEVICE_INFORMATION_APPLE_DOWNLOAD {
            get {
                return StringLoader.LoadString("IDS_DEVICE_INFORMATION_APPLE_DOWNLOAD");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open.
        /// </summary>
        public static string IDS_DEVICE_INFORMATION_APPLE_OPEN {
            get {
                return StringLoader.LoadString("IDS_DEVICE_INFORMATION_APPLE_OPEN");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Importing....
        /// </summary>
        public static string IDS_DEVICE_IMPORTING_BUTTON {
            get {
                return StringLoader.LoadString("IDS_DEVICE_IMPORTING_BUTTON");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your device is being scanned.
        /// </summary>
        public static string IDS_DEVICE_IMPORTING_CONTENT {
            get {
                return StringLoader.LoadString("IDS_DEVICE_IMPORTING_CONTENT");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device scan.
        /// </summary>
        public static string IDS_DEVICE_IMPORTING_TITLE {
            get {
                return StringLoader.LoadString("IDS_DEVICE_IMPORTING_TITLE");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ellemex MediaHub is scanning your device .....
        /// </summary>
        public static string IDS_DEVICE_IMPORTING_SCAN_TITLE {
            get {
                return StringLoader.LoadString("IDS_DEVICE_IMPORTING_SCAN_TITLE");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This disc was succesfully recognized, and its content information was successfully downloaded..
        /// </summary>
        public static string IDS_UPDATE_DB_SUCCEED {
            get {
                return StringLoader.LoadString("IDS_UPDATE_DB_SUCCEED");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This disc was successfully recognized, but its content information was not successfully downloaded..
        /// </summary>
        public static string IDS_UPDATE_DB_FAIL {
            get {
                return StringLoader.LoadString("IDS_UPDATE_DB_FAIL");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No content information for this disc was found online, but you can still add and manage movies that this disk contain..
        /// </summary>
        public static string IDS_UPDATE_DB_CONTENT {
            get {
                return StringLoader.LoadString("IDS_UPDATE_DB_CONTENT");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Import failed.
        /// </summary>
        public static string IDS_IMPORTERROR_DIALOG_TITLE {
            get {
                return StringLoader.LoadString("IDS_IMPORTERROR_DIALOG_TITLE");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is an error when importing files. Please click the following button to check the error details..
        /// </summary>
        public static string IDS_IMPORTERROR_DIALOG_TEXT {
            get {
                return StringLoader.LoadString("IDS_IMPORTERROR_DIALOG_TEXT");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is not enough space on your drive, please delete some files.
        /// </summary>
        public static string IDS_IMPORTERROR_DISK_NOT_ENOUGH_SPACE {
            get {
                return StringLoader.LoadString("IDS_IMPORTERROR_DISK_NOT_ENOUGH_SPACE");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This file is no longer available on device..
        /// </summary>
        public static string IDS_IMPORTERROR_FILE_UNAVAILABLE {
            get {
                return StringLoader.LoadString("IDS_IMPORTERROR_FILE_UNAVAILABLE");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Import Failed.
        /// </summary>
        public static string IDS_IMPORTERROR_IMPORT_FAILED {
            get {
                return StringLoader.LoadString("IDS_IMPORTERROR_IMPORT_FAILED");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Skipped.
        /// </summary>
        public static string IDS_IMPORTERROR_IMPORT_SKIP {
            get {
                return StringLoader.LoadString("IDS_IMPORTERROR_IMPORT_SKIP");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import Canceled.
        /// </summary>
        public static string IDS_IMPORTERROR_IMPORT_CANCELED {
            get {
                return StringLoader.LoadString("IDS_IMPORTERROR_IMPORT_CANCELED");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Importing files did not succeed. The source files were broken..
        /// </summary>
        public static string IDS_IMPORTERROR_TASK_UNFINISHED {
            get {
                return StringLoader.LoadString("IDS_IMPORTERROR_TASK_UNFINISHED");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import from...
        /// </summary>
        public static string IDS_SYNCPLUGIN_CLOUD_USERCLOUD {
            get {
                return StringLoader.LoadString("IDS_SYNCPLUGIN_CLOUD_USERCLOUD");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device options and connection information.
        /// </summary>
        public static string IDS_TOOLTIP_DEVICE_OPTIONS {
            get {
                return StringLoader.LoadString("IDS_TOOLTIP_DEVICE_OPTIONS");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restore or erase your device.
        /// </summary>
        public static string IDS_TOOLTIP_DEVICE_RESTORE {
            get {
                return StringLoader.LoadString("IDS_TOOLTIP_DEVICE_RESTORE");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import files.
        /// </summary>
        public static string IDS_TOOLTIP_DEVICE_IMPORT1 {
            get {
                return StringLoader.LoadString("IDS_TOOLTIP_DEVICE_IMPORT1");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import files.
        /// </summary>
        public static string IDS_TOOLTIP_DEVICE_IMPORT2 {
            get {
                return StringLoader.LoadString("IDS_TOOLTIP_DEVICE_IMPORT2");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configure devices.
        /// </summary>
        public static string IDS_TOOLTIP_DEVICE_SETUP {
            get {
                return StringLoader.LoadString("IDS_TOOLTIP_DEVICE_SETUP");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to My Account.
        /// </summary>
        public static string IDS_HEADER_VIEW_BUTTON_ACCOUNT {
            get {
                return StringLoader.LoadString("IDS_HEADER_VIEW_BUTTON_ACCOUNT");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Account Settings.
        /// </summary>
        public static string IDS_ACCOUNT_HANDLING_CONTEXT_MENU_ACCOUNT_SETTINGS {
            get {
                return StringLoader.LoadString("IDS_ACCOUNT_HANDLING_CONTEXT_MENU_ACCOUNT_SETTINGS");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ellemex Store Purchases.
        /// </summary>
        public static string IDS_ACCOUNT_HANDLING_CONTEXT_MENU_ELLEMEX_STORE_PURCHASES {
            get {
                return StringLoader.LoadString("IDS_ACCOUNT_HANDLING_CONTEXT_MENU_ELLEMEX_STORE_PURCHASES");
            }
        }
         
        /// <summary>
        ///   Looks up a localized string similar to Photobook Orders.
        /// </summary>
        public static string IDS_ACCOUNT_HANDLING_CONTEXT_MENU_PHOTOBOOK_ORDERS {
            get {
                return StringLoader.LoadString("IDS_ACCOUNT_HANDLING_CONTEXT_MENU_PHOTOBOOK_ORDERS");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to General Terms and Conditions.
        /// </summary>
        public static string IDS_ACCOUNT_HANDLING_CONTEXT_MENU_AGBS {
            get {
                return StringLoader.LoadString("IDS_ACCOUNT_HANDLING_CONTEXT_MENU_AGBS");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sign out.
        /// </summary>
        public static string IDS_ACCOUNT_HANDLING_CONTEXT_MENU_LOGOUT {
            get {
                return StringLoader.LoadString("IDS_ACCOUNT_HANDLING_CONTEXT_MENU_LOGOUT");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email.
        /// </summary>
        public static string IDS_ACCOUNT_HANDLING_SIGN_IN_EMAIL {
            get {
                return StringLoader.LoadString("IDS_ACCOUNT_HANDLING_SIGN_IN_EMAIL");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password.
        /// </summary>
        public static string IDS_ACCOUNT_HANDLING_SIGN_IN_PASSWORD {
            get {
                return StringLoader.LoadString("IDS_ACCOUNT_HANDLING_SIGN_IN_PASSWORD");
            }
        }
    }
}
