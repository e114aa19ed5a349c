namespace DorleRex.Resources {
    
    
    internal static class Strings {
        public static string IDS_UPGRADE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_UPGRADE");
            }
        }
        
        public static string IDS_FULL_SCREEN {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_FULL_SCREEN");
            }
        }
        
        public static string IDS_PAUSE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_PAUSE");
            }
        }
        
        public static string IDS_RESUME {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_RESUME");
            }
        }
        
        public static string IDS_GENERAL {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_GENERAL");
            }
        }
        
        public static string IDS_OK {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_OK");
            }
        }
        
        public static string IDS_CANCEL {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_CANCEL");
            }
        }
        
        public static string IDS_YES {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_YES");
            }
        }
        
        public static string IDS_NO {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_NO");
            }
        }
        
        public static string IDS_START {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_START");
            }
        }
        
        public static string IDS_STOP {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_STOP");
            }
        }
        
        public static string IDS_AUDIO {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_AUDIO");
            }
        }
        
        public static string IDS_APPLICATION_TITLE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_APPLICATION_TITLE");
            }
        }
        
        public static string IDS_NONE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_NONE");
            }
        }
        
        public static string IDS_SELECT_FOLDER {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SELECT_FOLDER");
            }
        }
        
        public static string IDS_PAUSED {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_PAUSED");
            }
        }
        
        public static string IDS_SETTINGS {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SETTINGS");
            }
        }
        
        public static string IDS_OPEN {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_OPEN");
            }
        }
        
        public static string IDS_EXIT {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_EXIT");
            }
        }
        
        public static string IDS_QUALITY {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_QUALITY");
            }
        }
        
        public static string IDS_SIGN_IN {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SIGN_IN");
            }
        }
        
        public static string IDS_UPGRADE_NOW {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_UPGRADE_NOW");
            }
        }
        
        public static string IDS_CAPTURE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_CAPTURE");
            }
        }
        
        public static string IDS_OUTPUT {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_OUTPUT");
            }
        }
        
        public static string IDS_SHOW_MOUSE_CLICK {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SHOW_MOUSE_CLICK");
            }
        }
        
        public static string IDS_SHOW_KEYBOARD_INPUT {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SHOW_KEYBOARD_INPUT");
            }
        }
        
        public static string IDS_START_RECORD {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_START_RECORD");
            }
        }
        
        public static string IDS_STOP_RECORD {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_STOP_RECORD");
            }
        }
        
        public static string IDS_ESTIMATED_FILE_SIZE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ESTIMATED_FILE_SIZE");
            }
        }
        
        public static string IDS_FILE_SAVED_TO {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_FILE_SAVED_TO");
            }
        }
        
        public static string IDS_MICROPHONE_ARRAY {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_MICROPHONE_ARRAY");
            }
        }
        
        public static string IDS_BLUETOOTH_ARRAY {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_BLUETOOTH_ARRAY");
            }
        }
        
        public static string IDS_WINDOW {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_WINDOW");
            }
        }
        
        public static string IDS_FREE_FORM {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_FREE_FORM");
            }
        }
        
        public static string IDS_TAKE_SCREENSHOT {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_TAKE_SCREENSHOT");
            }
        }
        
        public static string IDS_COUNTDOWN_TIMES {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_COUNTDOWN_TIMES");
            }
        }
        
        public static string IDS_VIDEO_PREFIX {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_VIDEO_PREFIX");
            }
        }
        
        public static string IDS_CAMERA_LATENCY {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_CAMERA_LATENCY");
            }
        }
        
        public static string IDS_RUN_ON_SYSTEM_STARTUP {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_RUN_ON_SYSTEM_STARTUP");
            }
        }
        
        public static string IDS_HOTKEYS {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_HOTKEYS");
            }
        }
        
        public static string IDS_START_STOP_RECORD {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_START_STOP_RECORD");
            }
        }
        
        public static string IDS_PAUSE_RESUME {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_PAUSE_RESUME");
            }
        }
        
        public static string IDS_RESTORE_DEFAULTS {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_RESTORE_DEFAULTS");
            }
        }
        
        public static string IDS_START_RECORDING_IN {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_START_RECORDING_IN");
            }
        }
        
        public static string IDS_PRESS_TO_STOP_RECORD {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_PRESS_TO_STOP_RECORD");
            }
        }
        
        public static string IDS_FILE_SAVE_PATH {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_FILE_SAVE_PATH");
            }
        }
        
        public static string IDS_CHOOSE_OUTPUT_FOLDER {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_CHOOSE_OUTPUT_FOLDER");
            }
        }
        
        public static string IDS_DEFAULT_PALYBACK_DEVICE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_DEFAULT_PALYBACK_DEVICE");
            }
        }
        
        public static string IDS_DEFAULT_RECORDING_DEVICE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_DEFAULT_RECORDING_DEVICE");
            }
        }
        
        public static string IDS_RECORD_FAILED {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_RECORD_FAILED");
            }
        }
        
        public static string IDS_RECORD_ERROR_HARDWARE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_RECORD_ERROR_HARDWARE");
            }
        }
        
        public static string IDS_RECORD_ERROR_ENCODING {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_RECORD_ERROR_ENCODING");
            }
        }
        
        public static string IDS_RECORD_ERROR_SPACE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_RECORD_ERROR_SPACE");
            }
        }
        
        public static string IDS_RECORD_WARNING_MESSAGE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_RECORD_WARNING_MESSAGE");
            }
        }
        
        public static string IDS_DONT_SHOW_ME_AGAIN {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_DONT_SHOW_ME_AGAIN");
            }
        }
        
        public static string IDS_SYSTEM_FOLDER {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SYSTEM_FOLDER");
            }
        }
        
        public static string IDS_HOTKEY_DUPLICATE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_HOTKEY_DUPLICATE");
            }
        }
        
        public static string IDS_HOTKEY_IS_INVALIBLE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_HOTKEY_IS_INVALIBLE");
            }
        }
        
        public static string IDS_RECORDING {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_RECORDING");
            }
        }
        
        public static string IDS_READY {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_READY");
            }
        }
        
        public static string IDS_FULL_SCREEN_RECORDING {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_FULL_SCREEN_RECORDING");
            }
        }
        
        public static string IDS_WINDOW_RECORDING {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_WINDOW_RECORDING");
            }
        }
        
        public static string IDS_FREE_FORM_RECORDING {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_FREE_FORM_RECORDING");
            }
        }
        
        public static string IDS_SAVE_FILE_SUCCESS {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SAVE_FILE_SUCCESS");
            }
        }
        
        public static string IDS_ERROR_CREATE_FILE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ERROR_CREATE_FILE");
            }
        }
        
        public static string IDS_ERROR_NOT_ENOUGH_SPACE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ERROR_NOT_ENOUGH_SPACE");
            }
        }
        
        public static string IDS_ERROR_GENERAL {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ERROR_GENERAL");
            }
        }
        
        public static string IDS_ERROR_ALREADY_RUNNING {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ERROR_ALREADY_RUNNING");
            }
        }
        
        public static string IDS_ERROR_INIT_MEDIAFOUNDATION {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ERROR_INIT_MEDIAFOUNDATION");
            }
        }
        
        public static string IDS_ERROR_NO_VALID_RESOUCE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ERROR_NO_VALID_RESOUCE");
            }
        }
        
        public static string IDS_ERROR_ENCODE_FAILED {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ERROR_ENCODE_FAILED");
            }
        }
        
        public static string IDS_ERROR_ACESS_DENY {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ERROR_ACESS_DENY");
            }
        }
        
        public static string IDS_ERROR_SNAPSHOT {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ERROR_SNAPSHOT");
            }
        }
        
        public static string IDS_SYSTEM_SOUND {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SYSTEM_SOUND");
            }
        }
        
        public static string IDS_MICROPHONE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_MICROPHONE");
            }
        }
        
        public static string IDS_PRESS_ESC_CANCEL {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_PRESS_ESC_CANCEL");
            }
        }
        
        public static string IDS_SAVE_FILE_ERROR {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SAVE_FILE_ERROR");
            }
        }
        
        public static string IDS_START_RECORDING {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_START_RECORDING");
            }
        }
        
        public static string IDS_SELECT_WINDOW_TO_START {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SELECT_WINDOW_TO_START");
            }
        }
        
        public static string IDS_MINIMIZE_APPLICATION_NOTE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_MINIMIZE_APPLICATION_NOTE");
            }
        }
        
        public static string IDS_FREE_VERSION_TITLE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_FREE_VERSION_TITLE");
            }
        }
        
        public static string IDS_CONTINUE_FREE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_CONTINUE_FREE");
            }
        }
        
        public static string IDS_FREE_VERSION_MESSAGE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_FREE_VERSION_MESSAGE");
            }
        }
        
        public static string IDS_UPGRADE_MESSAGE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_UPGRADE_MESSAGE");
            }
        }
        
        public static string IDS_ALREADY_PURCHASED {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ALREADY_PURCHASED");
            }
        }
        
        public static string IDS_LAUNCH_START {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_LAUNCH_START");
            }
        }
        
        public static string IDS_FARTURE_CANNOT_VERIFIED {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_FARTURE_CANNOT_VERIFIED");
            }
        }
        
        public static string IDS_FEATURE_NOT_AVAILABLE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_FEATURE_NOT_AVAILABLE");
            }
        }
        
        public static string IDS_AUTO {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_AUTO");
            }
        }
        
        public static string IDS_ENABLE_HARDWARE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ENABLE_HARDWARE");
            }
        }
        
        public static string IDS_TYPE_SHORTCUT {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_TYPE_SHORTCUT");
            }
        }
        
        public static string IDS_ABOUT {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ABOUT");
            }
        }
        
        public static string IDS_ALL_RIGHTS_RESERVED {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ALL_RIGHTS_RESERVED");
            }
        }
        
        public static string IDS_SYSTEM_ENVIRONMENT_ERROR {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SYSTEM_ENVIRONMENT_ERROR");
            }
        }
        
        public static string IDS_VERSION {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_VERSION");
            }
        }
        
        public static string IDS_LICENSE_AGREEMENT {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_LICENSE_AGREEMENT");
            }
        }
        
        public static string IDS_PRIVACY_POLICY {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_PRIVACY_POLICY");
            }
        }
        
        public static string IDS_SEND_FEEDBACK {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SEND_FEEDBACK");
            }
        }
        
        public static string IDS_DRAG_TO_AREA {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_DRAG_TO_AREA");
            }
        }
        
        public static string IDS_THANKS_FOR_USING_ELLEMEX {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_THANKS_FOR_USING_ELLEMEX");
            }
        }
        
        public static string IDS_LAUNCH_START_MESSAGE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_LAUNCH_START_MESSAGE");
            }
        }
        
        public static string IDS_BUTTON_ELLEMEX_START {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_BUTTON_ELLEMEX_START");
            }
        }
        
        public static string IDS_RESOLUTION_NOT_SUPPORT_MESSAGE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_RESOLUTION_NOT_SUPPORT_MESSAGE");
            }
        }
        
        public static string IDS_SELECT_CAMERA {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SELECT_CAMERA");
            }
        }
        
        public static string IDS_NO_CAMERA {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_NO_CAMERA");
            }
        }
        
        public static string IDS_RECORDING_AREA_TOO_SMALL_MESSAGE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_RECORDING_AREA_TOO_SMALL_MESSAGE");
            }
        }
        
        public static string IDS_APPLY {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_APPLY");
            }
        }
        
        public static string IDS_SELECT_SCREEN_TO_START {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SELECT_SCREEN_TO_START");
            }
        }
        
        public static string IDS_DISPLAY {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_DISPLAY");
            }
        }
        
        public static string IDS_NO_DIRECTX_MESSAGE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_NO_DIRECTX_MESSAGE");
            }
        }
        
        public static string IDS_PLAY {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_PLAY");
            }
        }
        
        public static string IDS_FULLSCREEN {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_FULLSCREEN");
            }
        }
        
        public static string IDS_EXIT_FULLSCREEN {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_EXIT_FULLSCREEN");
            }
        }
        
        public static string IDS_TRIM {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_TRIM");
            }
        }
        
        public static string IDS_SAVE_AS {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SAVE_AS");
            }
        }
        
        public static string IDS_DELETE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_DELETE");
            }
        }
        
        public static string IDS_BACK {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_BACK");
            }
        }
        
        public static string IDS_REFRESH {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_REFRESH");
            }
        }
        
        public static string IDS_LOADING {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_LOADING");
            }
        }
        
        public static string IDS_STILL_RUNNING {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_STILL_RUNNING");
            }
        }
        
        public static string IDS_CLOSE_TO_SYSTEM_TRAY {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_CLOSE_TO_SYSTEM_TRAY");
            }
        }
        
        public static string IDS_FROM {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_FROM");
            }
        }
        
        public static string IDS_TO {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_TO");
            }
        }
        
        public static string IDS_UNDO {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_UNDO");
            }
        }
        
        public static string IDS_REDO {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_REDO");
            }
        }
        
        public static string IDS_TRIM_SELECTION {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_TRIM_SELECTION");
            }
        }
        
        public static string IDS_SAVE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SAVE");
            }
        }
        
        public static string IDS_ADD_TRIM_PART {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ADD_TRIM_PART");
            }
        }
        
        public static string IDS_ORIGINAL {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ORIGINAL");
            }
        }
        
        public static string IDS_OVAL {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_OVAL");
            }
        }
        
        public static string IDS_SQUARE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SQUARE");
            }
        }
        
        public static string IDS_FRAME {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_FRAME");
            }
        }
        
        public static string IDS_FRAME_COLOR {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_FRAME_COLOR");
            }
        }
        
        public static string IDS_RESTRICT_AREA {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_RESTRICT_AREA");
            }
        }
        
        public static string IDS_HIDE_CAMERA_MESSAGE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_HIDE_CAMERA_MESSAGE");
            }
        }
        
        public static string IDS_HIDE_CAMERA_HOTKEY {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_HIDE_CAMERA_HOTKEY");
            }
        }
        
        public static string IDS_SAVING_VIDEO {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SAVING_VIDEO");
            }
        }
        
        public static string IDS_PROCESSING {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_PROCESSING");
            }
        }
        
        public static string IDS_SAVE_FAILED {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SAVE_FAILED");
            }
        }
        
        public static string IDS_SAVE_SUCESSFULLY {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SAVE_SUCESSFULLY");
            }
        }
        
        public static string IDS_SAVE_FILE_EXIST {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SAVE_FILE_EXIST");
            }
        }
        
        public static string IDS_OPEN_IN_EXPLORER {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_OPEN_IN_EXPLORER");
            }
        }
        
        public static string IDS_MY_ACCOUNT {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_MY_ACCOUNT");
            }
        }
        
        public static string IDS_SUBTITLE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SUBTITLE");
            }
        }
        
        public static string IDS_AUTO_SUBTITLE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_AUTO_SUBTITLE");
            }
        }
        
        public static string IDS_AUTO_RECOGNIZE_SUBTITLE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_AUTO_RECOGNIZE_SUBTITLE");
            }
        }
        
        public static string IDS_CREATE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_CREATE");
            }
        }
        
        public static string IDS_EDIT_SUBTITLE_MANUALLY {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_EDIT_SUBTITLE_MANUALLY");
            }
        }
        
        public static string IDS_YOUR_CREDITS {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_YOUR_CREDITS");
            }
        }
        
        public static string IDS_PURCHASE_CREDITS {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_PURCHASE_CREDITS");
            }
        }
        
        public static string IDS_OR {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_OR");
            }
        }
        
        public static string IDS_CREATING_SUBTITLES {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_CREATING_SUBTITLES");
            }
        }
        
        public static string IDS_AUTO_SUBTITLE_TOOLTIP1 {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_AUTO_SUBTITLE_TOOLTIP1");
            }
        }
        
        public static string IDS_AUTO_SUBTITLE_TOOLTIP2 {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_AUTO_SUBTITLE_TOOLTIP2");
            }
        }
        
        public static string IDS_AUTO_SUBTITLE_TOOLTIP3 {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_AUTO_SUBTITLE_TOOLTIP3");
            }
        }
        
        public static string IDS_SUBTITLE_PRESENT_WARNING {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SUBTITLE_PRESENT_WARNING");
            }
        }
        
        public static string IDS_NO_INTERNET_CONNECTION {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_NO_INTERNET_CONNECTION");
            }
        }
        
        public static string IDS_CREATING_SUBTITLE_FAILED {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_CREATING_SUBTITLE_FAILED");
            }
        }
        
        public static string IDS_SUBTITLE_SERVICE_UNAVAILABLE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SUBTITLE_SERVICE_UNAVAILABLE");
            }
        }
        
        public static string IDS_WARNING {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_WARNING");
            }
        }
        
        public static string IDS_RETRY {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_RETRY");
            }
        }
        
        public static string IDS_QUIT_SUBTITLE_MESSAGE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_QUIT_SUBTITLE_MESSAGE");
            }
        }
        
        public static string IDS_ZOOMIN {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ZOOMIN");
            }
        }
        
        public static string IDS_ZOOMOUT {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ZOOMOUT");
            }
        }
        
        public static string IDS_ZOOMADJUST {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ZOOMADJUST");
            }
        }
        
        public static string IDS_TEXT {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_TEXT");
            }
        }
        
        public static string IDS_ADD {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ADD");
            }
        }
        
        public static string IDS_STYLE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_STYLE");
            }
        }
        
        public static string IDS_ADD_SUBTITLE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ADD_SUBTITLE");
            }
        }
        
        public static string IDS_SHADOW {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SHADOW");
            }
        }
        
        public static string IDS_SCALE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SCALE");
            }
        }
        
        public static string IDS_OPACITY {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_OPACITY");
            }
        }
        
        public static string IDS_POSITION {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_POSITION");
            }
        }
        
        public static string IDS_ITALIC {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ITALIC");
            }
        }
        
        public static string IDS_BOLD {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_BOLD");
            }
        }
        
        public static string IDS_UNDERLINE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_UNDERLINE");
            }
        }
        
        public static string IDS_ALIGN_LEFT {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ALIGN_LEFT");
            }
        }
        
        public static string IDS_CENTER {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_CENTER");
            }
        }
        
        public static string IDS_ALIGN_RIGHT {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ALIGN_RIGHT");
            }
        }
        
        public static string IDS_STRIKEOUT {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_STRIKEOUT");
            }
        }
        
        public static string IDS_OUTLINE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_OUTLINE");
            }
        }
        
        public static string IDS_SIZE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SIZE");
            }
        }
        
        public static string IDS_APPLY_TO_ALL {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_APPLY_TO_ALL");
            }
        }
        
        public static string IDS_FONT {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_FONT");
            }
        }
        
        public static string IDS_TEXT_COLOR {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_TEXT_COLOR");
            }
        }
        
        public static string IDS_LETTER_SPACE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_LETTER_SPACE");
            }
        }
        
        public static string IDS_LINE_SPACE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_LINE_SPACE");
            }
        }
        
        public static string IDS_BORDER_STYLE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_BORDER_STYLE");
            }
        }
        
        public static string IDS_ENABLE_TRANSLATION {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ENABLE_TRANSLATION");
            }
        }
        
        public static string IDS_VIEW_SUBTITLE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_VIEW_SUBTITLE");
            }
        }
        
        public static string IDS_SUBTITLE_ONLY {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SUBTITLE_ONLY");
            }
        }
        
        public static string IDS_SUBTITLE_TRANSLATION {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SUBTITLE_TRANSLATION");
            }
        }
        
        public static string IDS_TRANSLATION_ONLY {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_TRANSLATION_ONLY");
            }
        }
        
        public static string IDS_END {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_END");
            }
        }
        
        public static string IDS_AUTODETECT_FAILED {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_AUTODETECT_FAILED");
            }
        }
        
        public static string IDS_UNABLE_DETECT_LANGUAGE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_UNABLE_DETECT_LANGUAGE");
            }
        }
        
        public static string IDS_CREDITS_INSUFFICIENT {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_CREDITS_INSUFFICIENT");
            }
        }
        
        public static string IDS_SIGN_IN_MESSAGE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SIGN_IN_MESSAGE");
            }
        }
        
        public static string IDS_USER_AGREEMENT_MESSAGE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_USER_AGREEMENT_MESSAGE");
            }
        }
        
        public static string IDS_IMPORTANT_NOTICE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_IMPORTANT_NOTICE");
            }
        }
        
        public static string IDS_CONTINUE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_CONTINUE");
            }
        }
        
        public static string IDS_SIGN_IN_START {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SIGN_IN_START");
            }
        }
        
        public static string IDS_ALREADY_SIGN_IN {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ALREADY_SIGN_IN");
            }
        }
        
        public static string IDS_INPUT_TEXT {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_INPUT_TEXT");
            }
        }
        
        public static string IDS_OPEN_HISTORY_FILE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_OPEN_HISTORY_FILE");
            }
        }
        
        public static string IDS_STRING_VIDEO_FILES {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_STRING_VIDEO_FILES");
            }
        }
        
        public static string IDS_STRING_SAVE_MESSAGE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_STRING_SAVE_MESSAGE");
            }
        }
        
        public static string IDS_OPEN_OTHER_FILE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_OPEN_OTHER_FILE");
            }
        }
        
        public static string IDS_IOERROR_READ_FILEDAMAGED {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_IOERROR_READ_FILEDAMAGED");
            }
        }
        
        public static string IDS_NO_AUDIO_STREAM {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_NO_AUDIO_STREAM");
            }
        }
        
        public static string IDS_CODEC_NOT_SUPPORTED {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_CODEC_NOT_SUPPORTED");
            }
        }
        
        public static string IDS_VIDEO_EXTENSION {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_VIDEO_EXTENSION");
            }
        }
        
        public static string IDS_TRANSLATION {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_TRANSLATION");
            }
        }
        
        public static string IDS_SAME_AS_SUBTITLE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SAME_AS_SUBTITLE");
            }
        }
        
        public static string IDS_UPDATE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_UPDATE");
            }
        }
        
        public static string IDS_SKIP {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SKIP");
            }
        }
        
        public static string IDS_NEW_VERSION {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_NEW_VERSION");
            }
        }
        
        public static string IDS_NEW_VERSION_TITLE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_NEW_VERSION_TITLE");
            }
        }
        
        public static string IDS_NEW_VERSION_TITLE2 {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_NEW_VERSION_TITLE2");
            }
        }
        
        public static string IDS_USER_AI_AGREEMENT_MESSAGE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_USER_AI_AGREEMENT_MESSAGE");
            }
        }
        
        public static string IDS_AI_SERVICES_UPDATE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_AI_SERVICES_UPDATE");
            }
        }
        
        public static string IDS_UPDATE_REQUIRED {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_UPDATE_REQUIRED");
            }
        }
        
        public static string IDS_SPLIT {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SPLIT");
            }
        }
        
        public static string IDS_EXPORT {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_EXPORT");
            }
        }
        
        public static string IDS_SAVE_TO {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SAVE_TO");
            }
        }
        
        public static string IDS_LOW {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_LOW");
            }
        }
        
        public static string IDS_MEDIUM {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_MEDIUM");
            }
        }
        
        public static string IDS_HIGH {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_HIGH");
            }
        }
        
        public static string IDS_CUSTOM {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_CUSTOM");
            }
        }
        
        public static string IDS_AUTO_TRANSLATION_MODE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_AUTO_TRANSLATION_MODE");
            }
        }
        
        public static string IDS_TRANSLATING {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_TRANSLATING");
            }
        }
        
        public static string IDS_BOTH {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_BOTH");
            }
        }
        
        public static string IDS_VIDEO_ONLY {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_VIDEO_ONLY");
            }
        }
        
        public static string IDS_AUDIO_ONLY {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_AUDIO_ONLY");
            }
        }
        
        public static string IDS_ADVANCED_EXPORT_SETTINGS {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ADVANCED_EXPORT_SETTINGS");
            }
        }
        
        public static string IDS_VIDEO_ENCODER {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_VIDEO_ENCODER");
            }
        }
        
        public static string IDS_VIDEO_BITRATE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_VIDEO_BITRATE");
            }
        }
        
        public static string IDS_AUDIO_ENCODER {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_AUDIO_ENCODER");
            }
        }
        
        public static string IDS_AUDIO_BITRATE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_AUDIO_BITRATE");
            }
        }
        
        public static string IDS_SAVING_AUDIO {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SAVING_AUDIO");
            }
        }
        
        public static string IDS_SAVE_AUDIO_FAILED {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SAVE_AUDIO_FAILED");
            }
        }
        
        public static string IDS_SAVE_AUDIO_SUCESSFULLY {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SAVE_AUDIO_SUCESSFULLY");
            }
        }
        
        public static string IDS_FILE_CANNOT_FIND {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_FILE_CANNOT_FIND");
            }
        }
        
        public static string IDS_THANKS_FOR_YOUR_PATIENCE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_THANKS_FOR_YOUR_PATIENCE");
            }
        }
        
        public static string IDS_TRY_AGAIN_LATER {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_TRY_AGAIN_LATER");
            }
        }
        
        public static string IDS_GOT_IT {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_GOT_IT");
            }
        }
        
        public static string IDS_SERVER_IN_HIGH_DEMAND {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SERVER_IN_HIGH_DEMAND");
            }
        }
        
        public static string IDS_SERVICE_IS_BUSY {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SERVICE_IS_BUSY");
            }
        }
        
        public static string IDS_FILE_NAME {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_FILE_NAME");
            }
        }
        
        public static string IDS_FILE_EXIST {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_FILE_EXIST");
            }
        }
        
        public static string IDS_PREVIOUS_FRAME {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_PREVIOUS_FRAME");
            }
        }
        
        public static string IDS_NEXT_FRAME {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_NEXT_FRAME");
            }
        }
        
        public static string IDS_FIRST_FRAME {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_FIRST_FRAME");
            }
        }
        
        public static string IDS_LAST_FRAME {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_LAST_FRAME");
            }
        }
        
        public static string IDS_PLAY_PAUSE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_PLAY_PAUSE");
            }
        }
        
        public static string IDS_ZOOM {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ZOOM");
            }
        }
        
        public static string IDS_EFFECTS {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_EFFECTS");
            }
        }
        
        public static string IDS_APPEARANCE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_APPEARANCE");
            }
        }
        
        public static string IDS_TIME_CODE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_TIME_CODE");
            }
        }
        
        public static string IDS_USE_BUTTON_TO_ADD_SUBTITLE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_USE_BUTTON_TO_ADD_SUBTITLE");
            }
        }
        
        public static string IDS_Edit_VIDEO {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_Edit_VIDEO");
            }
        }
        
        public static string IDS_MENU_FILE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_MENU_FILE");
            }
        }
        
        public static string IDS_OPEN_VIDEO {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_OPEN_VIDEO");
            }
        }
        
        public static string IDS_OPEN_PROJECT {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_OPEN_PROJECT");
            }
        }
        
        public static string IDS_SAVE_PROJECT {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SAVE_PROJECT");
            }
        }
        
        public static string IDS_ZOOM_TO_FIT {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ZOOM_TO_FIT");
            }
        }
        
        public static string IDS_CUT {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_CUT");
            }
        }
        
        public static string IDS_USE_BUTTON_TO_ADD_ZOOM {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_USE_BUTTON_TO_ADD_ZOOM");
            }
        }
        
        public static string IDS_AUTO_ZOOM {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_AUTO_ZOOM");
            }
        }
        
        public static string IDS_ADD_ZOOM {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ADD_ZOOM");
            }
        }
        
        public static string IDS_ZOOM_MODE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ZOOM_MODE");
            }
        }
        
        public static string IDS_ZOOM_MANUAL {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ZOOM_MANUAL");
            }
        }
        
        public static string IDS_ZOOM_LEVEL {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ZOOM_LEVEL");
            }
        }
        
        public static string IDS_RESET {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_RESET");
            }
        }
        
        public static string IDS_AUTO_ZOOM_MESSAGE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_AUTO_ZOOM_MESSAGE");
            }
        }
        
        public static string IDS_MANUAL_ZOOM_MESSAGE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_MANUAL_ZOOM_MESSAGE");
            }
        }
        
        public static string IDS_ANALYZE_ZOOM {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ANALYZE_ZOOM");
            }
        }
        
        public static string IDS_ZOOM_PRESENT_WARNING {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ZOOM_PRESENT_WARNING");
            }
        }
        
        public static string IDS_RESOLUTION {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_RESOLUTION");
            }
        }
        
        public static string IDS_SELECT_ZOOM_TO_EDIT {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SELECT_ZOOM_TO_EDIT");
            }
        }
        
        public static string IDS_UNTITLED_PROJECT {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_UNTITLED_PROJECT");
            }
        }
        
        public static string IDS_SAVE_PROJECT_WARNING {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SAVE_PROJECT_WARNING");
            }
        }
        
        public static string IDS_FILE_NOT_FOUND {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_FILE_NOT_FOUND");
            }
        }
        
        public static string IDS_PROJECT_NOT_EXIST {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_PROJECT_NOT_EXIST");
            }
        }
        
        public static string IDS_LOAD_PROJECT_FAILED {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_LOAD_PROJECT_FAILED");
            }
        }
        
        public static string IDS_SAVE_AS_PROJECT {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SAVE_AS_PROJECT");
            }
        }
        
        public static string IDS_PROJECT_FILTER {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_PROJECT_FILTER");
            }
        }
        
        public static string IDS_PROJECT_FILE_BROKEN {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_PROJECT_FILE_BROKEN");
            }
        }
        
        public static string IDS_BROWSE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_BROWSE");
            }
        }
        
        public static string IDS_BUTTON_MORE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_BUTTON_MORE");
            }
        }
        
        public static string IDS_PERFORMANCE_TEST_REQUEST {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_PERFORMANCE_TEST_REQUEST");
            }
        }
        
        public static string IDS_PERFORMANCE_TEST_PROGRESS {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_PERFORMANCE_TEST_PROGRESS");
            }
        }
        
        public static string IDS_PERFORMANCE_TEST_WARNING {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_PERFORMANCE_TEST_WARNING");
            }
        }
        
        public static string IDS_PERFORMANCE_TEST_CONTINUE_ANYWAY {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_PERFORMANCE_TEST_CONTINUE_ANYWAY");
            }
        }
        
        public static string IDS_PERFORMANCE_TEST_SUCCESS_MESSAGE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_PERFORMANCE_TEST_SUCCESS_MESSAGE");
            }
        }
        
        public static string IDS_PERFORMANCE_TEST_FAILED_MESSAGE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_PERFORMANCE_TEST_FAILED_MESSAGE");
            }
        }
        
        public static string IDS_PERFORMANCE_TEST_CHANGE_TO {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_PERFORMANCE_TEST_CHANGE_TO");
            }
        }
        
        public static string IDS_PERFORMANCE_TEST_CONTINUE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_PERFORMANCE_TEST_CONTINUE");
            }
        }
        
        public static string IDS_SURVEY_MESSAGE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SURVEY_MESSAGE");
            }
        }
        
        public static string IDS_SURVEY {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SURVEY");
            }
        }
        
        public static string IDS_HANDOVER_PROJECT_MESSAGE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_HANDOVER_PROJECT_MESSAGE");
            }
        }
        
        public static string IDS_NO_MOUSE_CLICK_MESSAGE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_NO_MOUSE_CLICK_MESSAGE");
            }
        }
        
        public static string IDS_AUTO_SAVE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_AUTO_SAVE");
            }
        }
        
        public static string IDS_AUTO_SAVE_PROJECT_EVERY {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_AUTO_SAVE_PROJECT_EVERY");
            }
        }
        
        public static string IDS_MINUTES {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_MINUTES");
            }
        }
        
        public static string IDS_SERIOUSE_PROBLEM {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SERIOUSE_PROBLEM");
            }
        }
        
        public static string IDS_RECOVER_MESSAGE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_RECOVER_MESSAGE");
            }
        }
        
        public static string IDS_PATH {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_PATH");
            }
        }
        
        public static string IDS_SUBTITLE_OUT_OF_RANGE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SUBTITLE_OUT_OF_RANGE");
            }
        }
        
        public static string IDS_SHIFT_SUBTITLE_TIMES {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SHIFT_SUBTITLE_TIMES");
            }
        }
        
        public static string IDS_APPLY_TIME_CHANGES {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_APPLY_TIME_CHANGES");
            }
        }
        
        public static string IDS_ALL_LINES {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ALL_LINES");
            }
        }
        
        public static string IDS_SELECTED_LINES_ONLY {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SELECTED_LINES_ONLY");
            }
        }
        
        public static string IDS_SELECTED_AND_SUBSEQUENT_LINES {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SELECTED_AND_SUBSEQUENT_LINES");
            }
        }
        
        public static string IDS_TIME_HEAD {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_TIME_HEAD");
            }
        }
        
        public static string IDS_EARLIER {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_EARLIER");
            }
        }
        
        public static string IDS_LATER {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_LATER");
            }
        }
        
        public static string IDS_HELP {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_HELP");
            }
        }
        
        public static string IDS_TIME_SHIFT_CONFLICTS {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_TIME_SHIFT_CONFLICTS");
            }
        }
        
        public static string IDS_CAMERA_ACCESS_REQUIRED {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_CAMERA_ACCESS_REQUIRED");
            }
        }
        
        public static string IDS_CAMERA_ACCESS_MESSAGE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_CAMERA_ACCESS_MESSAGE");
            }
        }
        
        public static string IDS_CAMERA_OPEN_SETTINGS {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_CAMERA_OPEN_SETTINGS");
            }
        }
        
        public static string IDS_CREATING_SUBTITLE_FAILED2 {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_CREATING_SUBTITLE_FAILED2");
            }
        }
        
        public static string IDS_BACKGROUND {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_BACKGROUND");
            }
        }
        
        public static string IDS_ENABLE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ENABLE");
            }
        }
        
        public static string IDS_BURN_IN {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_BURN_IN");
            }
        }
        
        public static string IDS_SEPARATE_SRT_FILE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SEPARATE_SRT_FILE");
            }
        }
        
        public static string IDS_FREE_FORM_SELECTION_MESSAGE1 {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_FREE_FORM_SELECTION_MESSAGE1");
            }
        }
        
        public static string IDS_FREE_FORM_SELECTION_MESSAGE2 {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_FREE_FORM_SELECTION_MESSAGE2");
            }
        }
        
        public static string IDS_FREE_FORM_SELECTION_CANCEL {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_FREE_FORM_SELECTION_CANCEL");
            }
        }
        
        public static string IDS_MICROPHONE_ACCESS_REQUIRED {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_MICROPHONE_ACCESS_REQUIRED");
            }
        }
        
        public static string IDS_MICROPHONE_ACCESS_MESSAGE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_MICROPHONE_ACCESS_MESSAGE");
            }
        }
        
        public static string IDS_SERVICE_UNAVAILABLE_TITLE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SERVICE_UNAVAILABLE_TITLE");
            }
        }
        
        public static string IDS_SERVICE_UNAVAILABLE_BODY {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SERVICE_UNAVAILABLE_BODY");
            }
        }
        
        public static string IDS_CURSOR {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_CURSOR");
            }
        }
        
        public static string IDS_SHOW_CURSOR {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SHOW_CURSOR");
            }
        }
        
        public static string IDS_CURSOR_STYLE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_CURSOR_STYLE");
            }
        }
        
        public static string IDS_CURSOR_SIZE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_CURSOR_SIZE");
            }
        }
        
        public static string IDS_CLICK_ANIMATION {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_CLICK_ANIMATION");
            }
        }
        
        public static string IDS_RESTART {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_RESTART");
            }
        }
        
        public static string IDS_RESTART_WITHOUT_ADMINISTRATOR {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_RESTART_WITHOUT_ADMINISTRATOR");
            }
        }
        
        public static string IDS_ADD_AUDIO_TRACK {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ADD_AUDIO_TRACK");
            }
        }
        
        public static string IDS_MOUSE_CURSOR_RECORDING {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_MOUSE_CURSOR_RECORDING");
            }
        }
        
        public static string IDS_RECORDER_DO_NOT_RECORD_CURSOR {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_RECORDER_DO_NOT_RECORD_CURSOR");
            }
        }
        
        public static string IDS_RECORDER_RECORD_EDITABLE_CURSOR_MOTION {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_RECORDER_RECORD_EDITABLE_CURSOR_MOTION");
            }
        }
        
        public static string IDS_RECORDER_EMBED_CURSOR_INTO_VIDEO {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_RECORDER_EMBED_CURSOR_INTO_VIDEO");
            }
        }
        
        public static string IDS_RECORDER_RECORD_SYSTEM_MIC_AUDIO_SEPARATELY {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_RECORDER_RECORD_SYSTEM_MIC_AUDIO_SEPARATELY");
            }
        }
        
        public static string IDS_CANNOT_LOAD_FILE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_CANNOT_LOAD_FILE");
            }
        }
        
        public static string IDS_SAVE_VIDEO {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_SAVE_VIDEO");
            }
        }
        
        public static string IDS_PERFORMANCE_TEST {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_PERFORMANCE_TEST");
            }
        }
        
        public static string IDS_ADD_PHONE_SCREEN {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ADD_PHONE_SCREEN");
            }
        }
        
        public static string IDS_OPEN_1001TVS {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_OPEN_1001TVS");
            }
        }
        
        public static string IDS_INSTALL_1001TVS {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_INSTALL_1001TVS");
            }
        }
        
        public static string IDS_LEARN_MORE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_LEARN_MORE");
            }
        }
        
        public static string IDS_RECORD_SCREEN_FROM_PHONE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_RECORD_SCREEN_FROM_PHONE");
            }
        }
        
        public static string IDS_RECORD_PHONE_SCREEN {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_RECORD_PHONE_SCREEN");
            }
        }
        
        public static string IDS_MOUSE_CURSOR_EDIT_UNAVAILABLE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_MOUSE_CURSOR_EDIT_UNAVAILABLE");
            }
        }
        
        public static string IDS_MOUSE_SETTING_NOT_COMPATIBLE {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_MOUSE_SETTING_NOT_COMPATIBLE");
            }
        }
        
        public static string IDS_WONT_EDIT_MOUSE_CURSOR {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_WONT_EDIT_MOUSE_CURSOR");
            }
        }
        
        public static string IDS_POSSIBLE_REASON {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_POSSIBLE_REASON");
            }
        }
        
        public static string IDS_POSSIBLE_REASON_1 {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_POSSIBLE_REASON_1");
            }
        }
        
        public static string IDS_POSSIBLE_REASON_2 {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_POSSIBLE_REASON_2");
            }
        }
        
        public static string IDS_POSSIBLE_REASON_3 {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_POSSIBLE_REASON_3");
            }
        }
        
        public static string IDS_POSSIBLE_REASON_4 {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_POSSIBLE_REASON_4");
            }
        }
        
        public static string IDS_POSSIBLE_REASON_5 {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_POSSIBLE_REASON_5");
            }
        }
        
        public static string IDS_POSSIBLE_REASON_6 {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_POSSIBLE_REASON_6");
            }
        }
        
        public static string IDS_HOW_TO_FIX {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_HOW_TO_FIX");
            }
        }
        
        public static string IDS_ENABLE_MOUSE_CURSOR_EDITING {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_ENABLE_MOUSE_CURSOR_EDITING");
            }
        }
        
        public static string IDS_HOW_TO_FIX_1 {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_HOW_TO_FIX_1");
            }
        }
        
        public static string IDS_HOW_TO_FIX_2 {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_HOW_TO_FIX_2");
            }
        }
        
        public static string IDS_HOW_TO_FIX_3 {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_HOW_TO_FIX_3");
            }
        }
        
        public static string IDS_HOW_TO_FIX_4 {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_HOW_TO_FIX_4");
            }
        }
        
        public static string IDS_HOW_TO_FIX_5 {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_HOW_TO_FIX_5");
            }
        }
        
        public static string IDS_PURCHASED_RESTART {
            get {
                return global::DorleRex.Resources.StringLoader.LoadString("IDS_PURCHASED_RESTART");
            }
        }
    }
}
