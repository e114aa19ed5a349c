namespace DorleRex.Resources
{
    static class StringId
    {
        /// <summary>
        /// Upgrade
        /// </summary>

        public const string IDS_UPGRADE = "IDS_UPGRADE";

        /// <summary>
        /// Full Screen
        /// </summary>

        public const string IDS_FULL_SCREEN = "IDS_FULL_SCREEN";

        /// <summary>
        /// Pause
        /// </summary>

        public const string IDS_PAUSE = "IDS_PAUSE";

        /// <summary>
        /// Resume
        /// </summary>

        public const string IDS_RESUME = "IDS_RESUME";

        /// <summary>
        /// General
        /// </summary>

        public const string IDS_GENERAL = "IDS_GENERAL";

        /// <summary>
        /// Ok
        /// </summary>

        public const string IDS_OK = "IDS_OK";

        /// <summary>
        /// Cancel
        /// </summary>

        public const string IDS_CANCEL = "IDS_CANCEL";

        /// <summary>
        /// Yes
        /// </summary>

        public const string IDS_YES = "IDS_YES";

        /// <summary>
        /// No
        /// </summary>

        public const string IDS_NO = "IDS_NO";

        /// <summary>
        /// Start
        /// </summary>

        public const string IDS_START = "IDS_START";

        /// <summary>
        /// Stop
        /// </summary>

        public const string IDS_STOP = "IDS_STOP";

        /// <summary>
        /// Audio
        /// </summary>

        public const string IDS_AUDIO = "IDS_AUDIO";

        /// <summary>
        /// DorleRex
        /// </summary>

        public const string IDS_APPLICATION_TITLE = "IDS_APPLICATION_TITLE";

        /// <summary>
        /// None
        /// </summary>

        public const string IDS_NONE = "IDS_NONE";

        /// <summary>
        /// Select Folder
        /// </summary>

        public const string IDS_SELECT_FOLDER = "IDS_SELECT_FOLDER";

        /// <summary>
        /// Paused
        /// </summary>

        public const string IDS_PAUSED = "IDS_PAUSED";

        /// <summary>
        /// Settings
        /// </summary>

        public const string IDS_SETTINGS = "IDS_SETTINGS";

        /// <summary>
        /// Open
        /// </summary>

        public const string IDS_OPEN = "IDS_OPEN";

        /// <summary>
        /// Exit
        /// </summary>

        public const string IDS_EXIT = "IDS_EXIT";

        /// <summary>
        /// Quality
        /// </summary>

        public const string IDS_QUALITY = "IDS_QUALITY";

        /// <summary>
        /// Sign in
        /// </summary>

        public const string IDS_SIGN_IN = "IDS_SIGN_IN";

        /// <summary>
        /// Upgrade
        /// </summary>

        public const string IDS_UPGRADE_NOW = "IDS_UPGRADE_NOW";

        /// <summary>
        /// Capture
        /// </summary>

        public const string IDS_CAPTURE = "IDS_CAPTURE";

        /// <summary>
        /// Output
        /// </summary>

        public const string IDS_OUTPUT = "IDS_OUTPUT";

        /// <summary>
        /// Show mouse clicks
        /// </summary>

        public const string IDS_SHOW_MOUSE_CLICK = "IDS_SHOW_MOUSE_CLICK";

        /// <summary>
        /// Show keyboard input
        /// </summary>

        public const string IDS_SHOW_KEYBOARD_INPUT = "IDS_SHOW_KEYBOARD_INPUT";

        /// <summary>
        /// Start Record
        /// </summary>

        public const string IDS_START_RECORD = "IDS_START_RECORD";

        /// <summary>
        /// Stop Record
        /// </summary>

        public const string IDS_STOP_RECORD = "IDS_STOP_RECORD";

        /// <summary>
        /// Estimated File Size
        /// </summary>

        public const string IDS_ESTIMATED_FILE_SIZE = "IDS_ESTIMATED_FILE_SIZE";

        /// <summary>
        /// File Saved To
        /// </summary>

        public const string IDS_FILE_SAVED_TO = "IDS_FILE_SAVED_TO";

        /// <summary>
        /// Microphone Array
        /// </summary>

        public const string IDS_MICROPHONE_ARRAY = "IDS_MICROPHONE_ARRAY";

        /// <summary>
        /// Bluetooth Array
        /// </summary>

        public const string IDS_BLUETOOTH_ARRAY = "IDS_BLUETOOTH_ARRAY";

        /// <summary>
        /// Window
        /// </summary>

        public const string IDS_WINDOW = "IDS_WINDOW";

        /// <summary>
        /// Free Form
        /// </summary>

        public const string IDS_FREE_FORM = "IDS_FREE_FORM";

        /// <summary>
        /// Take Screenshot
        /// </summary>

        public const string IDS_TAKE_SCREENSHOT = "IDS_TAKE_SCREENSHOT";

        /// <summary>
        /// COUNTDOWN
        /// </summary>

        public const string IDS_COUNTDOWN_TIMES = "IDS_COUNTDOWN_TIMES";

        /// <summary>
        /// Give your project a name
        /// </summary>

        public const string IDS_VIDEO_PREFIX = "IDS_VIDEO_PREFIX";

        /// <summary>
        /// Camera Latency Correction
        /// </summary>

        public const string IDS_CAMERA_LATENCY = "IDS_CAMERA_LATENCY";

        /// <summary>
        /// Run on System startup
        /// </summary>

        public const string IDS_RUN_ON_SYSTEM_STARTUP = "IDS_RUN_ON_SYSTEM_STARTUP";

        /// <summary>
        /// Hotkeys
        /// </summary>

        public const string IDS_HOTKEYS = "IDS_HOTKEYS";

        /// <summary>
        /// Start / Stop Record
        /// </summary>

        public const string IDS_START_STOP_RECORD = "IDS_START_STOP_RECORD";

        /// <summary>
        /// Pause / Resume
        /// </summary>

        public const string IDS_PAUSE_RESUME = "IDS_PAUSE_RESUME";

        /// <summary>
        /// Restore Defaults
        /// </summary>

        public const string IDS_RESTORE_DEFAULTS = "IDS_RESTORE_DEFAULTS";

        /// <summary>
        /// Start Recording in
        /// </summary>

        public const string IDS_START_RECORDING_IN = "IDS_START_RECORDING_IN";

        /// <summary>
        /// Press {0} again to stop and save the recording
        /// </summary>

        public const string IDS_PRESS_TO_STOP_RECORD = "IDS_PRESS_TO_STOP_RECORD";

        /// <summary>
        /// File Save Path
        /// </summary>

        public const string IDS_FILE_SAVE_PATH = "IDS_FILE_SAVE_PATH";

        /// <summary>
        /// Choose Output Folder
        /// </summary>

        public const string IDS_CHOOSE_OUTPUT_FOLDER = "IDS_CHOOSE_OUTPUT_FOLDER";

        /// <summary>
        /// Default Playback Device
        /// </summary>

        public const string IDS_DEFAULT_PALYBACK_DEVICE = "IDS_DEFAULT_PALYBACK_DEVICE";

        /// <summary>
        /// Default Recording Device
        /// </summary>

        public const string IDS_DEFAULT_RECORDING_DEVICE = "IDS_DEFAULT_RECORDING_DEVICE";

        /// <summary>
        /// Recording Failed
        /// </summary>

        public const string IDS_RECORD_FAILED = "IDS_RECORD_FAILED";

        /// <summary>
        /// {0} may be causing the failure. Try turning them off if you encounter future recording problems.
        /// </summary>

        public const string IDS_RECORD_ERROR_HARDWARE = "IDS_RECORD_ERROR_HARDWARE";

        /// <summary>
        /// Error during {0}encoding{1}. Make sure the processor running at full speed.
        /// </summary>

        public const string IDS_RECORD_ERROR_ENCODING = "IDS_RECORD_ERROR_ENCODING";

        /// <summary>
        /// Error recording screen due to some hardware problem. Make sure there is enough disk space
        /// </summary>

        public const string IDS_RECORD_ERROR_SPACE = "IDS_RECORD_ERROR_SPACE";

        /// <summary>
        /// Recording your computer into a file.
        /// </summary>

        public const string IDS_RECORD_WARNING_MESSAGE = "IDS_RECORD_WARNING_MESSAGE";

        /// <summary>
        /// Don't show me the warning next time
        /// </summary>

        public const string IDS_DONT_SHOW_ME_AGAIN = "IDS_DONT_SHOW_ME_AGAIN";

        /// <summary>
        /// System Folder
        /// </summary>

        public const string IDS_SYSTEM_FOLDER = "IDS_SYSTEM_FOLDER";

        /// <summary>
        /// The hotkey %s already exists
        /// </summary>

        public const string IDS_HOTKEY_DUPLICATE = "IDS_HOTKEY_DUPLICATE";

        /// <summary>
        /// The hotkey is invalbid and must contain Ctrl, Alt or Shift
        /// </summary>

        public const string IDS_HOTKEY_IS_INVALIBLE = "IDS_HOTKEY_IS_INVALIBLE";

        /// <summary>
        /// Recording
        /// </summary>

        public const string IDS_RECORDING = "IDS_RECORDING";

        /// <summary>
        /// Ready
        /// </summary>

        public const string IDS_READY = "IDS_READY";

        /// <summary>
        /// Full Screen Recording
        /// </summary>

        public const string IDS_FULL_SCREEN_RECORDING = "IDS_FULL_SCREEN_RECORDING";

        /// <summary>
        /// Window Recording
        /// </summary>

        public const string IDS_WINDOW_RECORDING = "IDS_WINDOW_RECORDING";

        /// <summary>
        /// Free-Form Recording
        /// </summary>

        public const string IDS_FREE_FORM_RECORDING = "IDS_FREE_FORM_RECORDING";

        /// <summary>
        /// Save File Success, You can go to file location: {0} to view the saved file.
        /// </summary>

        public const string IDS_SAVE_FILE_SUCCESS = "IDS_SAVE_FILE_SUCCESS";

        /// <summary>
        /// Error create file.
        /// </summary>

        public const string IDS_ERROR_CREATE_FILE = "IDS_ERROR_CREATE_FILE";

        /// <summary>
        /// You have no enough space to store the recording.
        /// </summary>

        public const string IDS_ERROR_NOT_ENOUGH_SPACE = "IDS_ERROR_NOT_ENOUGH_SPACE";

        /// <summary>
        /// There is an error.
        /// </summary>

        public const string IDS_ERROR_GENERAL = "IDS_ERROR_GENERAL";

        /// <summary>
        /// There is already an instance running!
        /// </summary>

        public const string IDS_ERROR_ALREADY_RUNNING = "IDS_ERROR_ALREADY_RUNNING";

        /// <summary>
        /// Can't initialize Windows Media Foundation library.
        /// </summary>

        public const string IDS_ERROR_INIT_MEDIAFOUNDATION = "IDS_ERROR_INIT_MEDIAFOUNDATION";

        /// <summary>
        /// No audio recording resource can use. please connect a headset.
        /// </summary>

        public const string IDS_ERROR_NO_VALID_RESOUCE = "IDS_ERROR_NO_VALID_RESOUCE";

        /// <summary>
        ///  Can't finalize recording, try upgrading to Windows 7 SP1 and installing the latest codec packs.
        /// </summary>

        public const string IDS_ERROR_ENCODE_FAILED = "IDS_ERROR_ENCODE_FAILED";

        /// <summary>
        /// Can't access the disk.
        /// </summary>

        public const string IDS_ERROR_ACESS_DENY = "IDS_ERROR_ACESS_DENY";

        /// <summary>
        /// Save picture to file failed, please try again
        /// </summary>

        public const string IDS_ERROR_SNAPSHOT = "IDS_ERROR_SNAPSHOT";

        /// <summary>
        /// System Sound
        /// </summary>

        public const string IDS_SYSTEM_SOUND = "IDS_SYSTEM_SOUND";

        /// <summary>
        /// Microphone
        /// </summary>

        public const string IDS_MICROPHONE = "IDS_MICROPHONE";

        /// <summary>
        /// Press esc key to cancel
        /// </summary>

        public const string IDS_PRESS_ESC_CANCEL = "IDS_PRESS_ESC_CANCEL";

        /// <summary>
        /// Save File Error!
        /// </summary>

        public const string IDS_SAVE_FILE_ERROR = "IDS_SAVE_FILE_ERROR";

        /// <summary>
        /// Start Recording
        /// </summary>

        public const string IDS_START_RECORDING = "IDS_START_RECORDING";

        /// <summary>
        /// Select the window to start recording
        /// </summary>

        public const string IDS_SELECT_WINDOW_TO_START = "IDS_SELECT_WINDOW_TO_START";

        /// <summary>
        /// DorleRex will be minimized in the notification area while recording. You can restore it from the notification area.
        /// </summary>

        public const string IDS_MINIMIZE_APPLICATION_NOTE = "IDS_MINIMIZE_APPLICATION_NOTE";

        /// <summary>
        /// Free Version
        /// </summary>

        public const string IDS_FREE_VERSION_TITLE = "IDS_FREE_VERSION_TITLE";

        /// <summary>
        /// Continue With Free Version
        /// </summary>

        public const string IDS_CONTINUE_FREE = "IDS_CONTINUE_FREE";

        /// <summary>
        /// Thank you for downloading DorleRex.
        /// DorleRex is offering a limited free version, which includes capturing screen only without audio and file encoding. 
        /// It will ask you to upgrade the software after 30sec and after recording.
        /// </summary>

        public const string IDS_FREE_VERSION_MESSAGE = "IDS_FREE_VERSION_MESSAGE";

        /// <summary>
        /// Please upgrade DorleRex to launch full featured version.
        /// </summary>

        public const string IDS_UPGRADE_MESSAGE = "IDS_UPGRADE_MESSAGE";

        /// <summary>
        /// I have already purchased
        /// </summary>

        public const string IDS_ALREADY_PURCHASED = "IDS_ALREADY_PURCHASED";

        /// <summary>
        /// Launch Start
        /// </summary>

        public const string IDS_LAUNCH_START = "IDS_LAUNCH_START";

        /// <summary>
        /// Features may not be verified in time when the Internet is not available.
        /// </summary>

        public const string IDS_FARTURE_CANNOT_VERIFIED = "IDS_FARTURE_CANNOT_VERIFIED";

        /// <summary>
        /// This feature is not available in the free version. Please upgrade DorleRex to use the full featured version.
        /// </summary>

        public const string IDS_FEATURE_NOT_AVAILABLE = "IDS_FEATURE_NOT_AVAILABLE";

        /// <summary>
        /// Auto
        /// </summary>

        public const string IDS_AUTO = "IDS_AUTO";

        /// <summary>
        /// Enable Hardware
        /// </summary>

        public const string IDS_ENABLE_HARDWARE = "IDS_ENABLE_HARDWARE";

        /// <summary>
        /// Type Shortcut
        /// </summary>

        public const string IDS_TYPE_SHORTCUT = "IDS_TYPE_SHORTCUT";

        /// <summary>
        /// About
        /// </summary>

        public const string IDS_ABOUT = "IDS_ABOUT";

        /// <summary>
        /// All Rights Reserved
        /// </summary>

        public const string IDS_ALL_RIGHTS_RESERVED = "IDS_ALL_RIGHTS_RESERVED";

        /// <summary>
        /// Program won't be running because your system environment doesn't meet the software requirements.
        /// </summary>

        public const string IDS_SYSTEM_ENVIRONMENT_ERROR = "IDS_SYSTEM_ENVIRONMENT_ERROR";

        /// <summary>
        /// Version
        /// </summary>

        public const string IDS_VERSION = "IDS_VERSION";

        /// <summary>
        /// License Agreement
        /// </summary>

        public const string IDS_LICENSE_AGREEMENT = "IDS_LICENSE_AGREEMENT";

        /// <summary>
        /// Privacy Policy
        /// </summary>

        public const string IDS_PRIVACY_POLICY = "IDS_PRIVACY_POLICY";

        /// <summary>
        /// Send Feedback
        /// </summary>

        public const string IDS_SEND_FEEDBACK = "IDS_SEND_FEEDBACK";

        /// <summary>
        /// Drag to change area
        /// </summary>

        public const string IDS_DRAG_TO_AREA = "IDS_DRAG_TO_AREA";

        /// <summary>
        /// Thanks for Using DorleRex
        /// </summary>

        public const string IDS_THANKS_FOR_USING_ELLEMEX = "IDS_THANKS_FOR_USING_ELLEMEX";

        /// <summary>
        /// Launch DorleRex from any place to create mesmerizing screen recordings in no time.
        /// </summary>

        public const string IDS_LAUNCH_START_MESSAGE = "IDS_LAUNCH_START_MESSAGE";

        /// <summary>
        /// Record Screen Videos in Seconds
        /// </summary>

        public const string IDS_BUTTON_ELLEMEX_START = "IDS_BUTTON_ELLEMEX_START";

        /// <summary>
        /// The Screen resolution doesn't support.
        /// </summary>

        public const string IDS_RESOLUTION_NOT_SUPPORT_MESSAGE = "IDS_RESOLUTION_NOT_SUPPORT_MESSAGE";

        /// <summary>
        /// Select Camera
        /// </summary>

        public const string IDS_SELECT_CAMERA = "IDS_SELECT_CAMERA";

        /// <summary>
        /// No Camera
        /// </summary>

        public const string IDS_NO_CAMERA = "IDS_NO_CAMERA";

        /// <summary>
        /// Recording area is too small. If you have enabled Restrict recording to area of camera circle button, you are able to disable it.
        /// </summary>

        public const string IDS_RECORDING_AREA_TOO_SMALL_MESSAGE = "IDS_RECORDING_AREA_TOO_SMALL_MESSAGE";

        /// <summary>
        /// Apply
        /// </summary>

        public const string IDS_APPLY = "IDS_APPLY";

        /// <summary>
        /// Select Screen to Start
        /// </summary>

        public const string IDS_SELECT_SCREEN_TO_START = "IDS_SELECT_SCREEN_TO_START";

        /// <summary>
        /// Display
        /// </summary>

        public const string IDS_DISPLAY = "IDS_DISPLAY";

        /// <summary>
        /// There is no Directx installed.Directx 9 or higher required.
        /// </summary>

        public const string IDS_NO_DIRECTX_MESSAGE = "IDS_NO_DIRECTX_MESSAGE";

        /// <summary>
        /// Play
        /// </summary>

        public const string IDS_PLAY = "IDS_PLAY";

        /// <summary>
        /// Full Screen
        /// </summary>

        public const string IDS_FULLSCREEN = "IDS_FULLSCREEN";

        /// <summary>
        /// Exit Full Screen
        /// </summary>

        public const string IDS_EXIT_FULLSCREEN = "IDS_EXIT_FULLSCREEN";

        /// <summary>
        /// TRIM
        /// </summary>

        public const string IDS_TRIM = "IDS_TRIM";

        /// <summary>
        /// Save As
        /// </summary>

        public const string IDS_SAVE_AS = "IDS_SAVE_AS";

        /// <summary>
        /// Delete
        /// </summary>

        public const string IDS_DELETE = "IDS_DELETE";

        /// <summary>
        /// Back
        /// </summary>

        public const string IDS_BACK = "IDS_BACK";

        /// <summary>
        /// Refresh
        /// </summary>

        public const string IDS_REFRESH = "IDS_REFRESH";

        /// <summary>
        /// Loading...
        /// </summary>

        public const string IDS_LOADING = "IDS_LOADING";

        /// <summary>
        /// DorleRex is still running
        /// </summary>

        public const string IDS_STILL_RUNNING = "IDS_STILL_RUNNING";

        /// <summary>
        /// DorleRex is still running. Close to System Tray.
        /// </summary>

        public const string IDS_CLOSE_TO_SYSTEM_TRAY = "IDS_CLOSE_TO_SYSTEM_TRAY";

        /// <summary>
        /// From
        /// </summary>

        public const string IDS_FROM = "IDS_FROM";

        /// <summary>
        /// To
        /// </summary>

        public const string IDS_TO = "IDS_TO";

        /// <summary>
        /// Undo
        /// </summary>

        public const string IDS_UNDO = "IDS_UNDO";

        /// <summary>
        /// Redo
        /// </summary>

        public const string IDS_REDO = "IDS_REDO";

        /// <summary>
        /// Trim Selection
        /// </summary>

        public const string IDS_TRIM_SELECTION = "IDS_TRIM_SELECTION";

        /// <summary>
        /// Save
        /// </summary>

        public const string IDS_SAVE = "IDS_SAVE";

        /// <summary>
        /// Add trim part
        /// </summary>

        public const string IDS_ADD_TRIM_PART = "IDS_ADD_TRIM_PART";

        /// <summary>
        /// Original
        /// </summary>

        public const string IDS_ORIGINAL = "IDS_ORIGINAL";

        /// <summary>
        /// Oval
        /// </summary>

        public const string IDS_OVAL = "IDS_OVAL";

        /// <summary>
        /// Square
        /// </summary>

        public const string IDS_SQUARE = "IDS_SQUARE";

        /// <summary>
        /// Effect
        /// </summary>

        public const string IDS_FRAME = "IDS_FRAME";

        /// <summary>
        /// Frame Color
        /// </summary>

        public const string IDS_FRAME_COLOR = "IDS_FRAME_COLOR";

        /// <summary>
        /// Restrict recording to area of camera circle button
        /// </summary>

        public const string IDS_RESTRICT_AREA = "IDS_RESTRICT_AREA";

        /// <summary>
        /// Part of Hide Camera Button is outside recording screen. It will impact recording result when recording. Please drag button into recording screen, or adjust the position of recording screen.
        /// </summary>

        public const string IDS_HIDE_CAMERA_MESSAGE = "IDS_HIDE_CAMERA_MESSAGE";

        /// <summary>
        /// Hotkey to Hide Camera
        /// </summary>

        public const string IDS_HIDE_CAMERA_HOTKEY = "IDS_HIDE_CAMERA_HOTKEY";

        /// <summary>
        /// [Editor] Saving video
        /// </summary>

        public const string IDS_SAVING_VIDEO = "IDS_SAVING_VIDEO";

        /// <summary>
        /// Saving
        /// </summary>

        public const string IDS_PROCESSING = "IDS_PROCESSING";

        /// <summary>
        /// Failed
        /// </summary>

        public const string IDS_SAVE_FAILED = "IDS_SAVE_FAILED";

        /// <summary>
        /// Successfullly
        /// </summary>

        public const string IDS_SAVE_SUCESSFULLY = "IDS_SAVE_SUCESSFULLY";

        /// <summary>
        /// There is already a file with the same file name, would you like to overwrite it?
        /// </summary>

        public const string IDS_SAVE_FILE_EXIST = "IDS_SAVE_FILE_EXIST";

        /// <summary>
        /// Open in Explorer
        /// </summary>

        public const string IDS_OPEN_IN_EXPLORER = "IDS_OPEN_IN_EXPLORER";

        /// <summary>
        /// My Account
        /// </summary>

        public const string IDS_MY_ACCOUNT = "IDS_MY_ACCOUNT";

        /// <summary>
        /// Subtitle
        /// </summary>

        public const string IDS_SUBTITLE = "IDS_SUBTITLE";

        /// <summary>
        /// Auto Subtitle
        /// </summary>

        public const string IDS_AUTO_SUBTITLE = "IDS_AUTO_SUBTITLE";

        /// <summary>
        /// Automatically recognize the voice in the recording and generate subtitles.
        /// </summary>

        public const string IDS_AUTO_RECOGNIZE_SUBTITLE = "IDS_AUTO_RECOGNIZE_SUBTITLE";

        /// <summary>
        /// Create
        /// </summary>

        public const string IDS_CREATE = "IDS_CREATE";

        /// <summary>
        /// Edit Subtitle Manually
        /// </summary>

        public const string IDS_EDIT_SUBTITLE_MANUALLY = "IDS_EDIT_SUBTITLE_MANUALLY";

        /// <summary>
        /// Your Credits
        /// </summary>

        public const string IDS_YOUR_CREDITS = "IDS_YOUR_CREDITS";

        /// <summary>
        /// Get Credits
        /// </summary>

        public const string IDS_PURCHASE_CREDITS = "IDS_PURCHASE_CREDITS";

        /// <summary>
        /// OR
        /// </summary>

        public const string IDS_OR = "IDS_OR";

        /// <summary>
        /// Creating subtitles, please wait.
        /// </summary>

        public const string IDS_CREATING_SUBTITLES = "IDS_CREATING_SUBTITLES";

        /// <summary>
        /// 1 recording minute equals 1 point.
        /// </summary>

        public const string IDS_AUTO_SUBTITLE_TOOLTIP1 = "IDS_AUTO_SUBTITLE_TOOLTIP1";

        /// <summary>
        /// Brief explanation
        /// </summary>

        public const string IDS_AUTO_SUBTITLE_TOOLTIP2 = "IDS_AUTO_SUBTITLE_TOOLTIP2";

        /// <summary>
        /// When Automatic subtitling encounters unclear pronunciation, it will be recognized as incorrect subtitles. It is recommended to manually correct these incorrect subtitles.
        /// </summary>

        public const string IDS_AUTO_SUBTITLE_TOOLTIP3 = "IDS_AUTO_SUBTITLE_TOOLTIP3";

        /// <summary>
        /// Subtitles Already Exist
        /// </summary>

        public const string IDS_SUBTITLE_PRESENT_WARNING = "IDS_SUBTITLE_PRESENT_WARNING";

        /// <summary>
        /// We’re offline. Check your connection.
        /// </summary>

        public const string IDS_NO_INTERNET_CONNECTION = "IDS_NO_INTERNET_CONNECTION";

        /// <summary>
        /// We’re sorry, Error creating subtitles.
        /// </summary>

        public const string IDS_CREATING_SUBTITLE_FAILED = "IDS_CREATING_SUBTITLE_FAILED";

        /// <summary>
        /// This service is unavailable now, please try again later!
        /// </summary>

        public const string IDS_SUBTITLE_SERVICE_UNAVAILABLE = "IDS_SUBTITLE_SERVICE_UNAVAILABLE";

        /// <summary>
        /// Warning
        /// </summary>

        public const string IDS_WARNING = "IDS_WARNING";

        /// <summary>
        /// Retry
        /// </summary>

        public const string IDS_RETRY = "IDS_RETRY";

        /// <summary>
        /// Quit the editing process?
        /// </summary>

        public const string IDS_QUIT_SUBTITLE_MESSAGE = "IDS_QUIT_SUBTITLE_MESSAGE";

        /// <summary>
        /// Zoom in
        /// </summary>

        public const string IDS_ZOOMIN = "IDS_ZOOMIN";

        /// <summary>
        /// Zoom out
        /// </summary>

        public const string IDS_ZOOMOUT = "IDS_ZOOMOUT";

        /// <summary>
        /// Zoom adjust
        /// </summary>

        public const string IDS_ZOOMADJUST = "IDS_ZOOMADJUST";

        /// <summary>
        /// Text
        /// </summary>

        public const string IDS_TEXT = "IDS_TEXT";

        /// <summary>
        /// Add
        /// </summary>

        public const string IDS_ADD = "IDS_ADD";

        /// <summary>
        /// Style
        /// </summary>

        public const string IDS_STYLE = "IDS_STYLE";

        /// <summary>
        /// Add subtitle
        /// </summary>

        public const string IDS_ADD_SUBTITLE = "IDS_ADD_SUBTITLE";

        /// <summary>
        /// Shadow
        /// </summary>

        public const string IDS_SHADOW = "IDS_SHADOW";

        /// <summary>
        /// Scale
        /// </summary>

        public const string IDS_SCALE = "IDS_SCALE";

        /// <summary>
        /// Opacity
        /// </summary>

        public const string IDS_OPACITY = "IDS_OPACITY";

        /// <summary>
        /// Position
        /// </summary>

        public const string IDS_POSITION = "IDS_POSITION";

        /// <summary>
        /// Italic
        /// </summary>

        public const string IDS_ITALIC = "IDS_ITALIC";

        /// <summary>
        /// Bold
        /// </summary>

        public const string IDS_BOLD = "IDS_BOLD";

        /// <summary>
        /// Underline
        /// </summary>

        public const string IDS_UNDERLINE = "IDS_UNDERLINE";

        /// <summary>
        /// Left
        /// </summary>

        public const string IDS_ALIGN_LEFT = "IDS_ALIGN_LEFT";

        /// <summary>
        /// Center
        /// </summary>

        public const string IDS_CENTER = "IDS_CENTER";

        /// <summary>
        /// Right
        /// </summary>

        public const string IDS_ALIGN_RIGHT = "IDS_ALIGN_RIGHT";

        /// <summary>
        /// Strikeout
        /// </summary>

        public const string IDS_STRIKEOUT = "IDS_STRIKEOUT";

        /// <summary>
        /// Outline
        /// </summary>

        public const string IDS_OUTLINE = "IDS_OUTLINE";

        /// <summary>
        /// Size
        /// </summary>

        public const string IDS_SIZE = "IDS_SIZE";

        /// <summary>
        /// Apply to all
        /// </summary>

        public const string IDS_APPLY_TO_ALL = "IDS_APPLY_TO_ALL";

        /// <summary>
        /// Font
        /// </summary>

        public const string IDS_FONT = "IDS_FONT";

        /// <summary>
        /// Text color
        /// </summary>

        public const string IDS_TEXT_COLOR = "IDS_TEXT_COLOR";

        /// <summary>
        /// Letter space
        /// </summary>

        public const string IDS_LETTER_SPACE = "IDS_LETTER_SPACE";

        /// <summary>
        /// Line space
        /// </summary>

        public const string IDS_LINE_SPACE = "IDS_LINE_SPACE";

        /// <summary>
        /// Border style
        /// </summary>

        public const string IDS_BORDER_STYLE = "IDS_BORDER_STYLE";

        /// <summary>
        /// Enable translation
        /// </summary>

        public const string IDS_ENABLE_TRANSLATION = "IDS_ENABLE_TRANSLATION";

        /// <summary>
        /// View subtitle
        /// </summary>

        public const string IDS_VIEW_SUBTITLE = "IDS_VIEW_SUBTITLE";

        /// <summary>
        /// Subtitle only
        /// </summary>

        public const string IDS_SUBTITLE_ONLY = "IDS_SUBTITLE_ONLY";

        /// <summary>
        /// Subtitle/Translation
        /// </summary>

        public const string IDS_SUBTITLE_TRANSLATION = "IDS_SUBTITLE_TRANSLATION";

        /// <summary>
        /// Translation only
        /// </summary>

        public const string IDS_TRANSLATION_ONLY = "IDS_TRANSLATION_ONLY";

        /// <summary>
        /// END
        /// </summary>

        public const string IDS_END = "IDS_END";

        /// <summary>
        /// Auto detection is incomplete.
        /// </summary>

        public const string IDS_AUTODETECT_FAILED = "IDS_AUTODETECT_FAILED";

        /// <summary>
        /// Unable to automatically detect the language.
        /// </summary>

        public const string IDS_UNABLE_DETECT_LANGUAGE = "IDS_UNABLE_DETECT_LANGUAGE";

        /// <summary>
        /// Insufficient credits to run subtitling. Please purchase credits.
        /// </summary>

        public const string IDS_CREDITS_INSUFFICIENT = "IDS_CREDITS_INSUFFICIENT";

        /// <summary>
        /// Sign in to use AI features and purchase credits for a better experience.
        /// </summary>

        public const string IDS_SIGN_IN_MESSAGE = "IDS_SIGN_IN_MESSAGE";

        /// <summary>
        /// To provide AI features and services, Ellemex needs to upload some data, and you agree to allow Ellemex to acquire, use, store, process, or use the data uploaded by you. To learn more, please review our Privacy Policy.
        /// </summary>

        public const string IDS_USER_AGREEMENT_MESSAGE = "IDS_USER_AGREEMENT_MESSAGE";

        /// <summary>
        /// Important Notice for Enhanced Features
        /// </summary>

        public const string IDS_IMPORTANT_NOTICE = "IDS_IMPORTANT_NOTICE";

        /// <summary>
        /// Continue
        /// </summary>

        public const string IDS_CONTINUE = "IDS_CONTINUE";

        /// <summary>
        /// Sign In For
        /// </summary>

        public const string IDS_SIGN_IN_START = "IDS_SIGN_IN_START";

        /// <summary>
        /// You are already logged in.
        /// </summary>

        public const string IDS_ALREADY_SIGN_IN = "IDS_ALREADY_SIGN_IN";

        /// <summary>
        /// Input text
        /// </summary>

        public const string IDS_INPUT_TEXT = "IDS_INPUT_TEXT";

        /// <summary>
        /// Open historical file
        /// </summary>

        public const string IDS_OPEN_HISTORY_FILE = "IDS_OPEN_HISTORY_FILE";

        /// <summary>
        /// Video Files
        /// </summary>

        public const string IDS_STRING_VIDEO_FILES = "IDS_STRING_VIDEO_FILES";

        /// <summary>
        /// Editing process has not been saved, do you wish to continue?
        /// </summary>

        public const string IDS_STRING_SAVE_MESSAGE = "IDS_STRING_SAVE_MESSAGE";

        /// <summary>
        /// Open other file
        /// </summary>

        public const string IDS_OPEN_OTHER_FILE = "IDS_OPEN_OTHER_FILE";

        /// <summary>
        /// Cannot open the input file
        /// </summary>

        public const string IDS_IOERROR_READ_FILEDAMAGED = "IDS_IOERROR_READ_FILEDAMAGED";

        /// <summary>
        /// No audio stream
        /// </summary>

        public const string IDS_NO_AUDIO_STREAM = "IDS_NO_AUDIO_STREAM";

        /// <summary>
        /// Only H.264 .MP4 or .MOV format video is supported to add subtitles.
        /// </summary>

        public const string IDS_CODEC_NOT_SUPPORTED = "IDS_CODEC_NOT_SUPPORTED";

        /// <summary>
        /// Video files are commonly encoded using: {0}
        /// </summary>

        public const string IDS_VIDEO_EXTENSION = "IDS_VIDEO_EXTENSION";

        /// <summary>
        /// Translation
        /// </summary>

        public const string IDS_TRANSLATION = "IDS_TRANSLATION";

        /// <summary>
        /// Same as subtitle
        /// </summary>

        public const string IDS_SAME_AS_SUBTITLE = "IDS_SAME_AS_SUBTITLE";

        /// <summary>
        /// Update
        /// </summary>

        public const string IDS_UPDATE = "IDS_UPDATE";

        /// <summary>
        /// Skip
        /// </summary>

        public const string IDS_SKIP = "IDS_SKIP";

        /// <summary>
        /// New version
        /// </summary>

        public const string IDS_NEW_VERSION = "IDS_NEW_VERSION";

        /// <summary>
        /// New Version Available: Update Now for Improved Performance and New Features!
        /// </summary>

        public const string IDS_NEW_VERSION_TITLE = "IDS_NEW_VERSION_TITLE";

        /// <summary>
        /// Update to the latest version for enhanced performance and exciting new features!
        /// </summary>

        public const string IDS_NEW_VERSION_TITLE2 = "IDS_NEW_VERSION_TITLE2";

        /// <summary>
        /// To use Ellemex AI, Ellemex needs to upload the necessary files, and you agree to allow Ellemex to collect, use, store and process the files you upload.
        /// </summary>

        public const string IDS_USER_AI_AGREEMENT_MESSAGE = "IDS_USER_AI_AGREEMENT_MESSAGE";

        /// <summary>
        /// AI Services Update: Activate Latest Features
        /// </summary>

        public const string IDS_AI_SERVICES_UPDATE = "IDS_AI_SERVICES_UPDATE";

        /// <summary>
        /// An update is required to use the new features.
        /// </summary>

        public const string IDS_UPDATE_REQUIRED = "IDS_UPDATE_REQUIRED";

        /// <summary>
        /// Split
        /// </summary>

        public const string IDS_SPLIT = "IDS_SPLIT";

        /// <summary>
        /// Export
        /// </summary>

        public const string IDS_EXPORT = "IDS_EXPORT";

        /// <summary>
        /// Output Folder
        /// </summary>

        public const string IDS_SAVE_TO = "IDS_SAVE_TO";

        /// <summary>
        /// Low
        /// </summary>

        public const string IDS_LOW = "IDS_LOW";

        /// <summary>
        /// Medium
        /// </summary>

        public const string IDS_MEDIUM = "IDS_MEDIUM";

        /// <summary>
        /// High
        /// </summary>

        public const string IDS_HIGH = "IDS_HIGH";

        /// <summary>
        /// Custom
        /// </summary>

        public const string IDS_CUSTOM = "IDS_CUSTOM";

        /// <summary>
        /// Auto translation mode
        /// </summary>

        public const string IDS_AUTO_TRANSLATION_MODE = "IDS_AUTO_TRANSLATION_MODE";

        /// <summary>
        /// Translating...
        /// </summary>

        public const string IDS_TRANSLATING = "IDS_TRANSLATING";

        /// <summary>
        /// Both
        /// </summary>

        public const string IDS_BOTH = "IDS_BOTH";

        /// <summary>
        /// Video Only
        /// </summary>

        public const string IDS_VIDEO_ONLY = "IDS_VIDEO_ONLY";

        /// <summary>
        /// Audio Only
        /// </summary>

        public const string IDS_AUDIO_ONLY = "IDS_AUDIO_ONLY";

        /// <summary>
        /// Advanced Export Settings
        /// </summary>

        public const string IDS_ADVANCED_EXPORT_SETTINGS = "IDS_ADVANCED_EXPORT_SETTINGS";

        /// <summary>
        /// Video Encoder
        /// </summary>

        public const string IDS_VIDEO_ENCODER = "IDS_VIDEO_ENCODER";

        /// <summary>
        /// Video Bitrate
        /// </summary>

        public const string IDS_VIDEO_BITRATE = "IDS_VIDEO_BITRATE";

        /// <summary>
        /// Audio Encoder
        /// </summary>

        public const string IDS_AUDIO_ENCODER = "IDS_AUDIO_ENCODER";

        /// <summary>
        /// Audio Bitrate
        /// </summary>

        public const string IDS_AUDIO_BITRATE = "IDS_AUDIO_BITRATE";

        /// <summary>
        /// [Audio Editor] Saving audio
        /// </summary>

        public const string IDS_SAVING_AUDIO = "IDS_SAVING_AUDIO";

        /// <summary>
        /// Failed to save project
        /// </summary>

        public const string IDS_SAVE_AUDIO_FAILED = "IDS_SAVE_AUDIO_FAILED";

        /// <summary>
        /// Project saved succesfully
        /// </summary>

        public const string IDS_SAVE_AUDIO_SUCESSFULLY = "IDS_SAVE_AUDIO_SUCESSFULLY";

        /// <summary>
        /// File Cannot Found
        /// </summary>

        public const string IDS_FILE_CANNOT_FIND = "IDS_FILE_CANNOT_FIND";

        /// <summary>
        /// Thanks for your patience.
        /// </summary>

        public const string IDS_THANKS_FOR_YOUR_PATIENCE = "IDS_THANKS_FOR_YOUR_PATIENCE";

        /// <summary>
        /// Try again later.
        /// </summary>

        public const string IDS_TRY_AGAIN_LATER = "IDS_TRY_AGAIN_LATER";

        /// <summary>
        /// Got it!
        /// </summary>

        public const string IDS_GOT_IT = "IDS_GOT_IT";

        /// <summary>
        /// The servers are currently busy. We are working hard to make them available again !
        /// </summary>

        public const string IDS_SERVER_IN_HIGH_DEMAND = "IDS_SERVER_IN_HIGH_DEMAND";

        /// <summary>
        /// Sorry! Our service may be busy right now.
        /// </summary>

        public const string IDS_SERVICE_IS_BUSY = "IDS_SERVICE_IS_BUSY";

        /// <summary>
        /// File Name
        /// </summary>

        public const string IDS_FILE_NAME = "IDS_FILE_NAME";

        /// <summary>
        /// already exists in target folder!
        /// </summary>

        public const string IDS_FILE_EXIST = "IDS_FILE_EXIST";

        /// <summary>
        /// Previous Frame
        /// </summary>

        public const string IDS_PREVIOUS_FRAME = "IDS_PREVIOUS_FRAME";

        /// <summary>
        /// Next Frame
        /// </summary>

        public const string IDS_NEXT_FRAME = "IDS_NEXT_FRAME";

        /// <summary>
        /// First Frame
        /// </summary>

        public const string IDS_FIRST_FRAME = "IDS_FIRST_FRAME";

        /// <summary>
        /// Last Frame
        /// </summary>

        public const string IDS_LAST_FRAME = "IDS_LAST_FRAME";

        /// <summary>
        /// Play/Pause
        /// </summary>

        public const string IDS_PLAY_PAUSE = "IDS_PLAY_PAUSE";

        /// <summary>
        /// ZOOM
        /// </summary>

        public const string IDS_ZOOM = "IDS_ZOOM";

        /// <summary>
        /// EFFECTS
        /// </summary>

        public const string IDS_EFFECTS = "IDS_EFFECTS";

        /// <summary>
        /// APPEARANCE
        /// </summary>

        public const string IDS_APPEARANCE = "IDS_APPEARANCE";

        /// <summary>
        /// Time Code
        /// </summary>

        public const string IDS_TIME_CODE = "IDS_TIME_CODE";

        /// <summary>
        /// Please use button to add SUBTITLE.
        /// </summary>

        public const string IDS_USE_BUTTON_TO_ADD_SUBTITLE = "IDS_USE_BUTTON_TO_ADD_SUBTITLE";

        /// <summary>
        /// Edit VIDEO
        /// </summary>

        public const string IDS_Edit_VIDEO = "IDS_Edit_VIDEO";

        /// <summary>
        /// File(F)
        /// </summary>

        public const string IDS_MENU_FILE = "IDS_MENU_FILE";

        /// <summary>
        /// Open Video
        /// </summary>

        public const string IDS_OPEN_VIDEO = "IDS_OPEN_VIDEO";

        /// <summary>
        /// Open Project
        /// </summary>

        public const string IDS_OPEN_PROJECT = "IDS_OPEN_PROJECT";

        /// <summary>
        /// Save Project
        /// </summary>

        public const string IDS_SAVE_PROJECT = "IDS_SAVE_PROJECT";

        /// <summary>
        /// Zoom to fit
        /// </summary>

        public const string IDS_ZOOM_TO_FIT = "IDS_ZOOM_TO_FIT";

        /// <summary>
        /// Cut
        /// </summary>

        public const string IDS_CUT = "IDS_CUT";

        /// <summary>
        /// Please use button to add Zoom in/out.
        /// </summary>

        public const string IDS_USE_BUTTON_TO_ADD_ZOOM = "IDS_USE_BUTTON_TO_ADD_ZOOM";

        /// <summary>
        /// Auto Zoom
        /// </summary>

        public const string IDS_AUTO_ZOOM = "IDS_AUTO_ZOOM";

        /// <summary>
        /// Add Zoom
        /// </summary>

        public const string IDS_ADD_ZOOM = "IDS_ADD_ZOOM";

        /// <summary>
        /// Zoom level
        /// </summary>

        public const string IDS_ZOOM_MODE = "IDS_ZOOM_MODE";

        /// <summary>
        /// Manual (Zoom out)
        /// </summary>

        public const string IDS_ZOOM_MANUAL = "IDS_ZOOM_MANUAL";

        /// <summary>
        /// Zoom Level
        /// </summary>

        public const string IDS_ZOOM_LEVEL = "IDS_ZOOM_LEVEL";

        /// <summary>
        /// Reset
        /// </summary>

        public const string IDS_RESET = "IDS_RESET";

        /// <summary>
        /// In this mode,Zoom-in/outs are AI-generated machine selections. Those that you have set are lost if you switch back to Manual mode, you might wish to save your work.This function is still in Beta, welcome to share your zoom with us..
        /// </summary>

        public const string IDS_AUTO_ZOOM_MESSAGE = "IDS_AUTO_ZOOM_MESSAGE";

        /// <summary>
        /// In this mode,you could easily set zoom-out position and zoom-in position.You could also appoint mouse scroll and zoom level of zoom area as well.
        /// </summary>

        public const string IDS_MANUAL_ZOOM_MESSAGE = "IDS_MANUAL_ZOOM_MESSAGE";

        /// <summary>
        /// We’re sorry, Error Analyze Zoom.
        /// </summary>

        public const string IDS_ANALYZE_ZOOM = "IDS_ANALYZE_ZOOM";

        /// <summary>
        /// Zoom Already Exist
        /// </summary>

        public const string IDS_ZOOM_PRESENT_WARNING = "IDS_ZOOM_PRESENT_WARNING";

        /// <summary>
        /// Resolution
        /// </summary>

        public const string IDS_RESOLUTION = "IDS_RESOLUTION";

        /// <summary>
        /// Please select a zoom to edit
        /// </summary>

        public const string IDS_SELECT_ZOOM_TO_EDIT = "IDS_SELECT_ZOOM_TO_EDIT";

        /// <summary>
        /// Untitled Project
        /// </summary>

        public const string IDS_UNTITLED_PROJECT = "IDS_UNTITLED_PROJECT";

        /// <summary>
        /// Save project before import video?
        /// </summary>

        public const string IDS_SAVE_PROJECT_WARNING = "IDS_SAVE_PROJECT_WARNING";

        /// <summary>
        /// The wav file {0} cannot be found. You can use the File > Open Project command to manually select the files, or type n to exit and search for the missing files yourself.
        /// </summary>

        public const string IDS_FILE_NOT_FOUND = "IDS_FILE_NOT_FOUND";

        /// <summary>
        /// Can't open this project.
        /// </summary>

        public const string IDS_PROJECT_NOT_EXIST = "IDS_PROJECT_NOT_EXIST";

        /// <summary>
        /// Load project failed!
        /// </summary>

        public const string IDS_LOAD_PROJECT_FAILED = "IDS_LOAD_PROJECT_FAILED";

        /// <summary>
        /// Save As Project
        /// </summary>

        public const string IDS_SAVE_AS_PROJECT = "IDS_SAVE_AS_PROJECT";

        /// <summary>
        /// Project Files (*.nrp)
        /// </summary>

        public const string IDS_PROJECT_FILTER = "IDS_PROJECT_FILTER";

        /// <summary>
        /// The project file seems be broken.
        /// </summary>

        public const string IDS_PROJECT_FILE_BROKEN = "IDS_PROJECT_FILE_BROKEN";

        /// <summary>
        /// Browse...
        /// </summary>

        public const string IDS_BROWSE = "IDS_BROWSE";

        /// <summary>
        /// More
        /// </summary>

        public const string IDS_BUTTON_MORE = "IDS_BUTTON_MORE";

        /// <summary>
        /// Request Performance Test
        /// </summary>

        public const string IDS_PERFORMANCE_TEST_REQUEST = "IDS_PERFORMANCE_TEST_REQUEST";

        /// <summary>
        /// It may take 10-90 seconds to complete…
        /// </summary>

        public const string IDS_PERFORMANCE_TEST_PROGRESS = "IDS_PERFORMANCE_TEST_PROGRESS";

        /// <summary>
        /// (Performance test is needed)
        /// </summary>

        public const string IDS_PERFORMANCE_TEST_WARNING = "IDS_PERFORMANCE_TEST_WARNING";

        /// <summary>
        /// Continue anyway
        /// </summary>

        public const string IDS_PERFORMANCE_TEST_CONTINUE_ANYWAY = "IDS_PERFORMANCE_TEST_CONTINUE_ANYWAY";

        /// <summary>
        /// Performance test completed
        /// </summary>

        public const string IDS_PERFORMANCE_TEST_SUCCESS_MESSAGE = "IDS_PERFORMANCE_TEST_SUCCESS_MESSAGE";

        /// <summary>
        /// Performance test didn't pass.
        /// </summary>

        public const string IDS_PERFORMANCE_TEST_FAILED_MESSAGE = "IDS_PERFORMANCE_TEST_FAILED_MESSAGE";

        /// <summary>
        /// Lower the recording quality to:
        /// </summary>

        public const string IDS_PERFORMANCE_TEST_CHANGE_TO = "IDS_PERFORMANCE_TEST_CHANGE_TO";

        /// <summary>
        /// Continue
        /// </summary>

        public const string IDS_PERFORMANCE_TEST_CONTINUE = "IDS_PERFORMANCE_TEST_CONTINUE";

        /// <summary>
        /// Would you like to recommend DorleRex to your friends?
        /// </summary>

        public const string IDS_SURVEY_MESSAGE = "IDS_SURVEY_MESSAGE";

        /// <summary>
        /// Quick Survey
        /// </summary>

        public const string IDS_SURVEY = "IDS_SURVEY";

        /// <summary>
        /// An older version of DorleRex has been detected. Do you want to migrate the project under DorleRex 15?
        /// </summary>

        public const string IDS_HANDOVER_PROJECT_MESSAGE = "IDS_HANDOVER_PROJECT_MESSAGE";

        /// <summary>
        /// Mouse Click Recording is NOT ON. Turn this ON if you want to record your mouse clicks.
        /// </summary>

        public const string IDS_NO_MOUSE_CLICK_MESSAGE = "IDS_NO_MOUSE_CLICK_MESSAGE";

        /// <summary>
        /// Auto Save
        /// </summary>

        public const string IDS_AUTO_SAVE = "IDS_AUTO_SAVE";

        /// <summary>
        /// Auto save Editing Project every
        /// </summary>

        public const string IDS_AUTO_SAVE_PROJECT_EVERY = "IDS_AUTO_SAVE_PROJECT_EVERY";

        /// <summary>
        /// Minute(s)
        /// </summary>

        public const string IDS_MINUTES = "IDS_MINUTES";

        /// <summary>
        /// We're sorry. DorleRex detected a serious problem and needs to restart.
        /// </summary>

        public const string IDS_SERIOUSE_PROBLEM = "IDS_SERIOUSE_PROBLEM";

        /// <summary>
        /// Unlike the constants around it, this key has no summary giving its display text. It
        /// follows the same rule as the others: the value equals the identifier.
        /// </summary>
        public const string IDS_RECOVER_MESSAGE = "IDS_RECOVER_MESSAGE";

        /// <summary>
        /// Path
        /// </summary>

        public const string IDS_PATH = "IDS_PATH";

        /// <summary>
        /// Some subtitles will be deleted because they go out of range.
        /// </summary>

        public const string IDS_SUBTITLE_OUT_OF_RANGE = "IDS_SUBTITLE_OUT_OF_RANGE";

        /// <summary>
        /// Shift subtitle times
        /// </summary>

        public const string IDS_SHIFT_SUBTITLE_TIMES = "IDS_SHIFT_SUBTITLE_TIMES";

        /// <summary>
        /// Apply time changes to:
        /// </summary>

        public const string IDS_APPLY_TIME_CHANGES = "IDS_APPLY_TIME_CHANGES";

        /// <summary>
        /// All lines
        /// </summary>

        public const string IDS_ALL_LINES = "IDS_ALL_LINES";

        /// <summary>
        /// Selected lines only
        /// </summary>

        public const string IDS_SELECTED_LINES_ONLY = "IDS_SELECTED_LINES_ONLY";

        /// <summary>
        /// Selected and subsequent lines
        /// </summary>

        public const string IDS_SELECTED_AND_SUBSEQUENT_LINES = "IDS_SELECTED_AND_SUBSEQUENT_LINES";

        /// <summary>
        /// Time Head
        /// </summary>

        public const string IDS_TIME_HEAD = "IDS_TIME_HEAD";

        /// <summary>
        /// Earlier (ms)
        /// </summary>

        public const string IDS_EARLIER = "IDS_EARLIER";

        /// <summary>
        /// Later (ms)
        /// </summary>

        public const string IDS_LATER = "IDS_LATER";

        /// <summary>
        /// Help
        /// </summary>

        public const string IDS_HELP = "IDS_HELP";

        /// <summary>
        /// There are conflicts in the subtitles after time shift, which may cause abnormal playback of the subtitles. Are you sure you want to continue?
        /// </summary>

        public const string IDS_TIME_SHIFT_CONFLICTS = "IDS_TIME_SHIFT_CONFLICTS";

        /// <summary>
        /// Camera Access Required
        /// </summary>

        public const string IDS_CAMERA_ACCESS_REQUIRED = "IDS_CAMERA_ACCESS_REQUIRED";

        /// <summary>
        /// DorleRex cannot access your camera due to the privacy settings. DorleRex won't access until you allow it from Settings.
        /// </summary>

        public const string IDS_CAMERA_ACCESS_MESSAGE = "IDS_CAMERA_ACCESS_MESSAGE";

        /// <summary>
        /// Open Settings
        /// </summary>

        public const string IDS_CAMERA_OPEN_SETTINGS = "IDS_CAMERA_OPEN_SETTINGS";

        /// <summary>
        /// We’re sorry, Error creating subtitles.
        /// </summary>

        public const string IDS_CREATING_SUBTITLE_FAILED2 = "IDS_CREATING_SUBTITLE_FAILED2";

        /// <summary>
        /// Background
        /// </summary>

        public const string IDS_BACKGROUND = "IDS_BACKGROUND";

        /// <summary>
        /// Enable
        /// </summary>

        public const string IDS_ENABLE = "IDS_ENABLE";

        /// <summary>
        /// Burn in
        /// </summary>

        public const string IDS_BURN_IN = "IDS_BURN_IN";

        /// <summary>
        /// Separate .SRT file
        /// </summary>

        public const string IDS_SEPARATE_SRT_FILE = "IDS_SEPARATE_SRT_FILE";

        /// <summary>
        /// Select an area to record with your mouse on the screen.
        /// (Keyboard: Use the directional keys to auto-detect windows)
        /// </summary>

        public const string IDS_FREE_FORM_SELECTION_MESSAGE1 = "IDS_FREE_FORM_SELECTION_MESSAGE1";

        /// <summary>
        /// {1} or {2} to set a anchor, {3}, {4}, {5}, {6} to adjust the position, {7} to cancel
        /// </summary>

        public const string IDS_FREE_FORM_SELECTION_MESSAGE2 = "IDS_FREE_FORM_SELECTION_MESSAGE2";

        /// <summary>
        /// Press ESC to cancel
        /// </summary>

        public const string IDS_FREE_FORM_SELECTION_CANCEL = "IDS_FREE_FORM_SELECTION_CANCEL";

        /// <summary>
        /// Microphone Access Required
        /// </summary>

        public const string IDS_MICROPHONE_ACCESS_REQUIRED = "IDS_MICROPHONE_ACCESS_REQUIRED";

        /// <summary>
        /// EllemexScreen Recorder cannot access your microphone due to the privacy settings. EllemexScreen Recorder won't access until you allow it from Settings.
        /// </summary>

        public const string IDS_MICROPHONE_ACCESS_MESSAGE = "IDS_MICROPHONE_ACCESS_MESSAGE";

        /// <summary>
        /// Service Unavailable
        /// </summary>

        public const string IDS_SERVICE_UNAVAILABLE_TITLE = "IDS_SERVICE_UNAVAILABLE_TITLE";

        /// <summary>
        /// Sorry, this service is unavailable in your area.
        /// </summary>

        public const string IDS_SERVICE_UNAVAILABLE_BODY = "IDS_SERVICE_UNAVAILABLE_BODY";

        /// <summary>
        /// Mouse Cursor
        /// </summary>

        public const string IDS_CURSOR = "IDS_CURSOR";

        /// <summary>
        /// Show Cursor
        /// </summary>

        public const string IDS_SHOW_CURSOR = "IDS_SHOW_CURSOR";

        /// <summary>
        /// Cursor Style
        /// </summary>

        public const string IDS_CURSOR_STYLE = "IDS_CURSOR_STYLE";

        /// <summary>
        /// Cursor Size
        /// </summary>

        public const string IDS_CURSOR_SIZE = "IDS_CURSOR_SIZE";

        /// <summary>
        /// Click Animation
        /// </summary>

        public const string IDS_CLICK_ANIMATION = "IDS_CLICK_ANIMATION";

        /// <summary>
        /// Restart
        /// </summary>

        public const string IDS_RESTART = "IDS_RESTART";

        /// <summary>
        /// Restart without administrator
        /// </summary>

        public const string IDS_RESTART_WITHOUT_ADMINISTRATOR = "IDS_RESTART_WITHOUT_ADMINISTRATOR";

        /// <summary>
        /// Add audio track
        /// </summary>

        public const string IDS_ADD_AUDIO_TRACK = "IDS_ADD_AUDIO_TRACK";

        /// <summary>
        /// Mouse Cursor Recording
        /// </summary>

        public const string IDS_MOUSE_CURSOR_RECORDING = "IDS_MOUSE_CURSOR_RECORDING";

        /// <summary>
        /// Don’t record cursor
        /// </summary>

        public const string IDS_RECORDER_DO_NOT_RECORD_CURSOR = "IDS_RECORDER_DO_NOT_RECORD_CURSOR";

        /// <summary>
        /// Record editable cursor motion
        /// </summary>

        public const string IDS_RECORDER_RECORD_EDITABLE_CURSOR_MOTION = "IDS_RECORDER_RECORD_EDITABLE_CURSOR_MOTION";

        /// <summary>
        /// Embed cursor into video
        /// </summary>

        public const string IDS_RECORDER_EMBED_CURSOR_INTO_VIDEO = "IDS_RECORDER_EMBED_CURSOR_INTO_VIDEO";

        /// <summary>
        /// Record system sound and microphone in separate tracks
        /// </summary>

        public const string IDS_RECORDER_RECORD_SYSTEM_MIC_AUDIO_SEPARATELY = "IDS_RECORDER_RECORD_SYSTEM_MIC_AUDIO_SEPARATELY";

        /// <summary>
        /// Cannot load this file.
        /// </summary>

        public const string IDS_CANNOT_LOAD_FILE = "IDS_CANNOT_LOAD_FILE";

        /// <summary>
        /// Save Video
        /// </summary>

        public const string IDS_SAVE_VIDEO = "IDS_SAVE_VIDEO";

        /// <summary>
        /// Performance Test
        /// </summary>

        public const string IDS_PERFORMANCE_TEST = "IDS_PERFORMANCE_TEST";

        /// <summary>
        /// Add phone screen
        /// </summary>

        public const string IDS_ADD_PHONE_SCREEN = "IDS_ADD_PHONE_SCREEN";

        /// <summary>
        /// Open 1001TVs
        /// </summary>

        public const string IDS_OPEN_1001TVS = "IDS_OPEN_1001TVS";

        /// <summary>
        /// Install 1001TVs
        /// </summary>

        public const string IDS_INSTALL_1001TVS = "IDS_INSTALL_1001TVS";

        /// <summary>
        /// Learn more
        /// </summary>

        public const string IDS_LEARN_MORE = "IDS_LEARN_MORE";

        /// <summary>
        /// Receive the screen of your Android / iOS phone to this computer to get a bigger and clearer view.
        /// </summary>

        public const string IDS_RECORD_SCREEN_FROM_PHONE = "IDS_RECORD_SCREEN_FROM_PHONE";

        /// <summary>
        /// Record phone screen
        /// </summary>

        public const string IDS_RECORD_PHONE_SCREEN = "IDS_RECORD_PHONE_SCREEN";

        /// <summary>
        /// Mouse Cursor can not be edited
        /// </summary>

        public const string IDS_MOUSE_CURSOR_EDIT_UNAVAILABLE = "IDS_MOUSE_CURSOR_EDIT_UNAVAILABLE";

        /// <summary>
        /// Mouse setting not compatible
        /// </summary>

        public const string IDS_MOUSE_SETTING_NOT_COMPATIBLE = "IDS_MOUSE_SETTING_NOT_COMPATIBLE";

        /// <summary>
        /// We won’t be able to edit mouse cursor.
        /// </summary>

        public const string IDS_WONT_EDIT_MOUSE_CURSOR = "IDS_WONT_EDIT_MOUSE_CURSOR";

        /// <summary>
        /// Possible reasons:
        /// </summary>

        public const string IDS_POSSIBLE_REASON = "IDS_POSSIBLE_REASON";

        /// <summary>
        /// 1.Enable hardware acceleration
        /// </summary>

        public const string IDS_POSSIBLE_REASON_1 = "IDS_POSSIBLE_REASON_1";

        /// <summary>
        /// 2.Turn High contrast ON
        /// </summary>

        public const string IDS_POSSIBLE_REASON_2 = "IDS_POSSIBLE_REASON_2";

        /// <summary>
        /// 3.Switch back to Windows default mouse setting
        /// </summary>

        public const string IDS_POSSIBLE_REASON_3 = "IDS_POSSIBLE_REASON_3";

        /// <summary>
        /// 4.The file path or name exceeds the length
        /// </summary>

        public const string IDS_POSSIBLE_REASON_4 = "IDS_POSSIBLE_REASON_4";

        /// <summary>
        /// 5.The file is generated with Multiple Monitors enabled
        /// </summary>

        public const string IDS_POSSIBLE_REASON_5 = "IDS_POSSIBLE_REASON_5";

        /// <summary>
        /// 6.Already started recording when turning on DorleRex
        /// </summary>

        public const string IDS_POSSIBLE_REASON_6 = "IDS_POSSIBLE_REASON_6";

        /// <summary>
        /// How to fix:
        /// </summary>

        public const string IDS_HOW_TO_FIX = "IDS_HOW_TO_FIX";

        /// <summary>
        /// Enable mouse cursor editing and turn the settings back to normal to continue editing.
        /// </summary>

        public const string IDS_ENABLE_MOUSE_CURSOR_EDITING = "IDS_ENABLE_MOUSE_CURSOR_EDITING";

        /// <summary>
        /// 1.How to enable Hardware graphics acceleration:
        /// </summary>

        public const string IDS_HOW_TO_FIX_1 = "IDS_HOW_TO_FIX_1";

        /// <summary>
        /// 2.Open the Control Panel tool in your system, select and open the Display Settings window.
        /// </summary>

        public const string IDS_HOW_TO_FIX_2 = "IDS_HOW_TO_FIX_2";

        /// <summary>
        /// 3.In the Screen resolution section, click on Advanced settings.
        /// </summary>

        public const string IDS_HOW_TO_FIX_3 = "IDS_HOW_TO_FIX_3";

        /// <summary>
        /// 4.Select the Troubleshoot tab. Click on the Change settings button.
        /// </summary>

        public const string IDS_HOW_TO_FIX_4 = "IDS_HOW_TO_FIX_4";

        /// <summary>
        /// 5.If the slider is in the middle or full, move it to Full.
        /// </summary>

        public const string IDS_HOW_TO_FIX_5 = "IDS_HOW_TO_FIX_5";

        /// <summary>
        /// Re-open DorleRex to activate all purchased features.
        /// Please save all unsaved editing project before closing .
        /// </summary>

        public const string IDS_PURCHASED_RESTART = "IDS_PURCHASED_RESTART";
    }
}
