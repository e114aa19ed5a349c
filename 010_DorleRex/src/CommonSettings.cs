/*
 * Holds the user's application settings in one lazily created instance, stored as XML in a folder
 * under roaming application data. The first read of Instance builds the object and either loads
 * the file or writes the defaults to it, then clears the dirty flag. Each public property setter
 * ignores an equal value; otherwise it stores the value, sets the dirty flag and raises
 * PropertyChanged, so Save writes the file only after a real change. Load deserializes a separate
 * object and copies only the properties whose values differ onto the live instance, so bindings to
 * that instance see each change.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;
using DorleRex.ViewModels;
using System.Reflection;
using DorleRex.Helper;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace DorleRex
{
	/// <summary>
	/// XmlSerializer builds objects through the implicit public parameterless constructor and
	/// writes the public read-write properties and public fields.
	/// </summary>
	public class CommonSettings : INotifyPropertyChanged
	{
		#region Singleton

		/// <summary>
		/// Cache for the resolved folder; null until FolderPath is first read.
		/// </summary>
		private static string folderPath = null;
		private static string FolderPath
		{
			get
			{
				if (folderPath == null)
				{
					// Path.Combine with a single element returns that path unchanged. The app-data
					// root, a company subfolder and an app subfolder are each created if missing,
					// and the joined result is cached so later reads skip the directory checks.
					string appDataPath = Path.Combine(new string[] { Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) });
					//Create local appdata path if it isn't exist
					if (Directory.Exists(appDataPath) == false)
					{
						Directory.CreateDirectory(appDataPath);
					}

					string ellemexAppDataDir = appDataPath + @"\Ellemex";
					//Create Ellemex appdata path if it isn't exist
					if (Directory.Exists(ellemexAppDataDir) == false)
					{
						Directory.CreateDirectory(ellemexAppDataDir);
					}

					string ellemexRecorderAppDataDir = ellemexAppDataDir + @"\" + "DorleRex";
					//Create Ellemex App appdata path if it isn't exist
					if (Directory.Exists(ellemexRecorderAppDataDir) == false)
					{
						Directory.CreateDirectory(ellemexRecorderAppDataDir);
					}
					folderPath = ellemexRecorderAppDataDir;
				}
				return folderPath;
			}
		}
		private const string FileName = "CommonSettings.xml";
		/// <summary>
		/// Recomputed on each read from the cached folder and the fixed file name.
		/// </summary>
		private static string FilePath { get { return Path.Combine(FolderPath, FileName); } }

		private static CommonSettings instance;
		/// <summary>
		/// The first read creates and initializes the object, and later reads return the same
		/// object.
		/// </summary>
		public static CommonSettings Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new CommonSettings();
					instance.Initialize();
				}
				return instance;
			}
		}
		/// <summary>
		/// Runs on the instance just assigned, so instance and this are the same object. With no
		/// file yet, Save writes the defaults because isChanged starts true. The flag is cleared at
		/// the end because the setters that Load calls mark the object dirty.
		/// </summary>
		private void Initialize()
		{
			if (!Directory.Exists(FolderPath))
				Directory.CreateDirectory(FolderPath);
			if (File.Exists(FilePath))
			{
				instance.Load();
			}
			else
			{
				instance.Save();
			}
			instance.isChanged = false;
		}
		private void Load()
		{
			try
			{
				using (var stream = System.IO.File.OpenRead(FilePath))
				{
					var ser = new XmlSerializer(typeof(CommonSettings));
					var setting = ser.Deserialize(stream) as CommonSettings;
					// Copies each public instance property from the deserialized object onto this
					// one through reflection, so existing PropertyChanged subscribers of the live
					// object are kept.
					foreach (var pro in typeof(CommonSettings).GetProperties(BindingFlags.Public | BindingFlags.Instance))
					{
						// An empty index array targets non-indexed properties.
						var p = new object[] { };
						var oldVal = pro.GetValue(this, p);
						var newVal = pro.GetValue(setting, p);
						// Only differing values are assigned, so unchanged properties raise no
						// PropertyChanged.
						if (!object.Equals(oldVal, newVal))
							pro.SetValue(this, newVal, p);
					}
				}
			}
			catch (Exception ex)
			{
				// Read or parse errors are traced and leave the current values in place.
				MHStackTrace.Instance.Trace(ex);
			}
		}

		/// <summary>
		/// Writes only when the object is dirty. The flag is cleared after a successful write;
		/// after a failure it stays set, so a later Save tries again.
		/// </summary>
		public void Save()
		{
			if (!isChanged)
				return;
			try
			{
				// Create truncates an existing file and CreateNew makes a new one, so the file
				// holds only the latest serialization.
				var fileMode = System.IO.File.Exists(FilePath) ? System.IO.FileMode.Create : System.IO.FileMode.CreateNew;
				using (var stream = new System.IO.FileStream(FilePath, fileMode))
				{
					var ser = new XmlSerializer(typeof(CommonSettings));
					ser.Serialize(stream, this);
				}
				isChanged = false;
			}
			catch (Exception ex)
			{
				MHStackTrace.Instance.Trace(ex);
			}
		}

		#endregion
		#region Persistance fields

		/// <summary>
		/// Starts true, so a freshly built object counts as unsaved and the first Save writes it.
		/// </summary>
		private bool isChanged = true;

		/// <summary>
		/// The setter accepts any int; no range check is done here.
		/// </summary>
		private int countdownTimes = 3;
		public int CountdownTimes
		{
			get { return countdownTimes; }
			set
			{
				if (countdownTimes != value)
				{
					countdownTimes = value;
					isChanged = true;
					ReportPropertyChanged("CountdownTimes");
				}
			}
		}

		/// <summary>
		/// Shortcuts are stored as text such as "Control+F10"; this class does not check the
		/// format.
		/// </summary>
		private string startStopShortcutKey = "Control+F10";
		public string StartStopShortcutKey
		{
			get { return startStopShortcutKey; }
			set
			{
				if (startStopShortcutKey != value)
				{
					startStopShortcutKey = value;
					isChanged = true;
					ReportPropertyChanged("StartStopShortcutKey");
				}
			}
		}

		private string screenshotShortcutKey = "Control+F9";
		public string ScreenshotShortcutKey
		{
			get { return screenshotShortcutKey; }
			set
			{
				if (screenshotShortcutKey != value)
				{
					screenshotShortcutKey = value;
					isChanged = true;
					ReportPropertyChanged("ScreenshotShortcutKey");
				}
			}
		}

		private string pauseResumeShortcutKey = "Control+F11";
		public string PauseResumeShortcutKey
		{
			get { return pauseResumeShortcutKey; }
			set
			{
				if (pauseResumeShortcutKey != value)
				{
					pauseResumeShortcutKey = value;
					isChanged = true;
					ReportPropertyChanged("PauseResumeShortcutKey");
				}
			}
		}

		private string showHideCameraShortcutKey = "Control+ALT+H";
		public string ShowHideCameraShortcutKey
		{
			get { return showHideCameraShortcutKey; }
			set
			{
				if (showHideCameraShortcutKey != value)
				{
					showHideCameraShortcutKey = value;
					isChanged = true;
					ReportPropertyChanged("ShowHideCameraShortcutKey");
				}
			}
		}

		/// <summary>
		/// Defaults to a "DorleRex" folder inside the user's Videos folder, for example
		/// "...\Videos\DorleRex".
		/// </summary>
		private string savedFolder = Path.Combine(new string[] { Environment.GetFolderPath(Environment.SpecialFolder.MyVideos), "DorleRex" });
		public string SavedFolder
		{
			get { return savedFolder; }
			set
			{
				if (savedFolder != value)
				{
					savedFolder = value;
					isChanged = true;
					ReportPropertyChanged("SavedFolder");
				}
			}
		}

		/// <summary>
		/// Defaults to the Videos folder itself, one level above SavedFolder's default.
		/// </summary>
		private string defaultSavedFolder = Path.Combine(new string[] { Environment.GetFolderPath(Environment.SpecialFolder.MyVideos) });
		public string DefaultSavedFolder
		{
			get { return defaultSavedFolder; }
			set
			{
				if (defaultSavedFolder != value)
				{
					defaultSavedFolder = value;
					isChanged = true;
					ReportPropertyChanged("DefaultSavedFolder");
				}
			}
		}

		/// <summary>
		/// Defaults to 100; like InputVolume, the setter does not bound the value.
		/// </summary>
		private int outputVolume = 100;
		public int OutputVolume
		{
			get => outputVolume;
			set
			{
				if (outputVolume != value)
				{
					outputVolume = value;
					isChanged = true;
					ReportPropertyChanged("OutputVolume");
				}
			}
		}

		private int inputVolume = 100;
		public int InputVolume
		{
			get => inputVolume;
			set
			{
				if (inputVolume != value)
				{
					inputVolume = value;
					isChanged = true;
					ReportPropertyChanged("InputVolume");
				}
			}
		}

		/// <summary>
		/// Empty by default, as is the input device.
		/// </summary>
		private string outputAudioDevice = "";
		public string OutputAudioDevice
		{
			get => outputAudioDevice;
			set
			{
				if (outputAudioDevice != value)
				{
					outputAudioDevice = value;
					isChanged = true;
					ReportPropertyChanged("OutputAudioDevice");
				}
			}
		}

		private string inputAudioDevice = "";
		public string InputAudioDevice
		{
			get => inputAudioDevice;
			set
			{
				if (inputAudioDevice != value)
				{
					inputAudioDevice = value;
					isChanged = true;
					ReportPropertyChanged("InputAudioDevice");
				}
			}
		}

		private bool isMuteOutputAudioDevice = false;
		public bool IsMuteOutputAudioDevice
		{
			get => isMuteOutputAudioDevice;
			set
			{
				if (isMuteOutputAudioDevice != value)
				{
					isMuteOutputAudioDevice = value;
					isChanged = true;
					ReportPropertyChanged("IsMuteOutputAudioDevice");
				}
			}
		}

		private bool isMuteInputAudioDevice = false;
		public bool IsMuteInputAudioDevice
		{
			get => isMuteInputAudioDevice;
			set
			{
				if (isMuteInputAudioDevice != value)
				{
					isMuteInputAudioDevice = value;
					isChanged = true;
					ReportPropertyChanged("IsMuteInputAudioDevice");
				}
			}
		}

		/// <summary>
		/// Has no initializer, so it keeps the OutputProfile type's default until Load or a setter
		/// assigns a value.
		/// </summary>
		private OutputProfile outputProfile;
		public OutputProfile OutputProfile
		{
			get => outputProfile;
			set
			{
				if (outputProfile != value)
				{
					outputProfile = value;
					isChanged = true;
					ReportPropertyChanged("OutputProfile");
				}
			}
		}


		/// <summary>
		/// When this is true at start-up, the App constructor switches MouseCursorRecordingMode to
		/// EmbedCursorIntoVideo and saves.
		/// </summary>
		private bool isShowMouseClick = false;
		public bool IsShowMouseClick
		{
			get => isShowMouseClick;
			set
			{
				if (isShowMouseClick != value)
				{
					isShowMouseClick = value;
					isChanged = true;
					ReportPropertyChanged("IsShowMouseClick");
				}
			}
		}

		private bool isMouseCursorWarningDisabled = false;
		/// <summary>
		/// Has no access modifier and is therefore private; the property below exposes it with the
		/// same dirty-and-notify pattern.
		/// </summary>
		MouseCursorRecordingMode mouseCursorRecordingMode = MouseCursorRecordingMode.RecordEditableCursorMotion;

		public MouseCursorRecordingMode MouseCursorRecordingMode
		{
			get { return mouseCursorRecordingMode; }
			set
			{
				if (mouseCursorRecordingMode != value)
				{
					mouseCursorRecordingMode = value;
					isChanged = true;
					ReportPropertyChanged("MouseCursorRecordingMode");
				}
			}
		}

		public bool IsMouseCursorWarningDisabled
		{
			get { return isMouseCursorWarningDisabled; }
			set
			{
				if (isMouseCursorWarningDisabled != value)
				{
					isMouseCursorWarningDisabled = value;
					isChanged = true;
					ReportPropertyChanged("IsMouseCursorWarningDisabled");
				}
			}
		}

		private bool isShowKeyboard = false;

		public bool IsShowKeyboard
		{
			get => isShowKeyboard;
			set
			{
				if (isShowKeyboard != value)
				{
					isShowKeyboard = value;
					isChanged = true;
					ReportPropertyChanged("IsShowKeyboard");
				}
			}
		}

		private bool isRecordSystemMicAudioSeparately = false;
		private String videoPrefix = "DorleRex";

		public bool IsRecordSystemMicAudioSeparately
		{
			get => isRecordSystemMicAudioSeparately;
			set
			{
				if (isRecordSystemMicAudioSeparately != value)
				{
					isRecordSystemMicAudioSeparately = value;
					isChanged = true;
					ReportPropertyChanged("IsRecordSystemMicAudioSeparately");
				}
			}
		}

		public String VideoPrefix
		{
			get => videoPrefix;
			set
			{
				if (videoPrefix != value)
				{
					videoPrefix = value;
					isChanged = true;
					ReportPropertyChanged("VideoPrefix");
				}
			}
		}

		bool runOnStartup = false;

		public bool RunOnStartup
		{
			get { return runOnStartup; }
			set
			{
				if (runOnStartup != value)
				{
					runOnStartup = value;
					isChanged = true;
					ReportPropertyChanged("RunOnStartup");
				}
			}
		}

		private bool isVBR = true;
		public bool IsVBR
		{
			get => isVBR;
			set
			{
				if (isVBR != value)
				{
					isVBR = value;
					isChanged = true;
					ReportPropertyChanged("IsVBR");
				}
			}
		}

		private bool isEnableHardwareEncoding = true;
		public bool IsEnableHardwareEncoding
		{
			get => isEnableHardwareEncoding;
			set
			{
				if (isEnableHardwareEncoding != value)
				{
					isEnableHardwareEncoding = value;
					isChanged = true;
					ReportPropertyChanged("IsEnableHardwareEncoding");
				}
			}
		}

		private bool isEnableHardwareXVP = true;
		public bool IsEnableHardwareXVP
		{
			get => isEnableHardwareXVP;
			set
			{
				if (isEnableHardwareXVP != value)
				{
					isEnableHardwareXVP = value;
					isChanged = true;
					ReportPropertyChanged("IsEnableHardwareXVP");
				}
			}
		}
		private bool isCloseToSystray = true;

		public bool IsCloseToSystray
		{
			get { return isCloseToSystray; }
			set
			{
				if (isCloseToSystray != value)
				{
					isCloseToSystray = value;
					isChanged = true;
					ReportPropertyChanged("IsCloseToSystray");
				}
			}
		}


		/// <summary>
		/// Has no initializer, so it holds the CameraShape type's default until the settings are
		/// loaded or assigned.
		/// </summary>
		private Dialog.CameraShape cameraShape;
		public Dialog.CameraShape CameraShape
		{
			get => cameraShape;
			set
			{
				if (cameraShape != value)
				{
					cameraShape = value;
					isChanged = true;
					ReportPropertyChanged("CameraShape");
				}
			}
		}

		/// <summary>
		/// Defaults to 1; the setter accepts any int, including zero or negative values.
		/// </summary>
		private int frameWidth = 1;
		public int FrameWidth
		{
			get => frameWidth;
			set
			{
				if (frameWidth != value)
				{
					frameWidth = value;
					isChanged = true;
					ReportPropertyChanged("FrameWidth");
				}
			}
		}

		/// <summary>
		/// Stored as an unsigned integer that ColorTranslator produces from white, so the XML file
		/// holds a number instead of a color name.
		/// </summary>
		private UInt32 frameColorValue = (UInt32)ColorTranslator.TranslateMediaColorToWin32Color(Colors.White);
		public UInt32 FrameColorValue
		{
			get => frameColorValue;
			set
			{
				if (frameColorValue != value)
				{
					frameColorValue = value;
					isChanged = true;
					ReportPropertyChanged("FrameColorValue");
				}
			}
		}

		private bool isCameraRestrictedArea = true;
		public bool IsCameraRestrictedArea
		{
			get { return isCameraRestrictedArea; }
			set
			{
				if (isCameraRestrictedArea != value)
				{
					isCameraRestrictedArea = value;
					isChanged = true;
					ReportPropertyChanged("IsCameraRestrictedArea");
				}
			}
		}
		private bool isShowHideCameraMessage = true;
		public bool IsShowHideCameraMessage
		{
			get { return isShowHideCameraMessage; }
			set
			{
				if (isShowHideCameraMessage != value)
				{
					isShowHideCameraMessage = value;
					isChanged = true;
					ReportPropertyChanged("IsShowHideCameraMessage");
				}
			}
		}

		/// <summary>
		/// Path.Combine keeps the embedded backslash, giving "...\Videos\DorleRex\Export".
		/// </summary>
		private string exportFolder = Path.Combine(new string[] { Environment.GetFolderPath(Environment.SpecialFolder.MyVideos), "DorleRex\\Export" });
		public string ExportFolder
		{
			get { return exportFolder; }
			set
			{
				if (exportFolder != value)
				{
					exportFolder = value;
					isChanged = true;
					ReportPropertyChanged("ExportFolder");
				}
			}
		}

		private string translateLanguage = "";
		public string TranslateLanguage
		{
			get { return translateLanguage; }
			set
			{
				if (translateLanguage != value)
				{
					translateLanguage = value;
					isChanged = true;
					ReportPropertyChanged("TranslateLanguage");
				}
			}
		}

		private bool isShowAddSubtitleToolTip = true;
		public bool IsShowAddSubtitleToolTip
		{
			get { return isShowAddSubtitleToolTip; }
			set
			{
				if (isShowAddSubtitleToolTip != value)
				{
					isShowAddSubtitleToolTip = value;
					isChanged = true;
					ReportPropertyChanged("IsShowAddSubtitleToolTip");
				}
			}
		}

		private bool isShowAddZoomToolTip = true;
		public bool IsShowAddZoomToolTip
		{
			get { return isShowAddZoomToolTip; }
			set
			{
				if (isShowAddZoomToolTip != value)
				{
					isShowAddZoomToolTip = value;
					isChanged = true;
					ReportPropertyChanged("IsShowAddZoomToolTip");
				}
			}
		}

		/// <summary>
		/// Has no initializer, so it holds the VideoFrameRate type's default until a value is
		/// assigned.
		/// </summary>
		private VideoFrameRate recordingVideoFrameRate;
		public VideoFrameRate RecordingVideoFrameRate
		{
			get { return recordingVideoFrameRate; }
			set
			{
				if (recordingVideoFrameRate != value)
				{
					recordingVideoFrameRate = value;
					isChanged = true;
					ReportPropertyChanged("RecordingVideoFrameRate");
				}
			}
		}

		private bool isPerformaceTestDone = false;
		public bool IsPerformaceTestDone
		{
			get { return isPerformaceTestDone; }
			set
			{
				if (isPerformaceTestDone != value)
				{
					isPerformaceTestDone = value;
					isChanged = true;
					ReportPropertyChanged("IsPerformaceTestDone");
				}
			}
		}

		private bool isSupport60fps = false;

		public bool IsSupport60fps
		{
			get { return isSupport60fps; }
			set
			{
				if (isSupport60fps != value)
				{
					isSupport60fps = value;
					isChanged = true;
					ReportPropertyChanged("IsSupport60fps");
				}
			}
		}

		/// <summary>
		/// Empty by default; this class stores the text without reading it.
		/// </summary>
		private string deviceInfo = "";

		public string DeviceInfo
		{
			get { return deviceInfo; }
			set
			{
				if (deviceInfo != value)
				{
					deviceInfo = value;
					isChanged = true;
					ReportPropertyChanged("DeviceInfo");
				}
			}
		}
		/// <summary>
		/// Starts at 0 and accepts any int.
		/// </summary>
		private int exportNumber = 0;
		public int ExportNumber
		{
			get { return exportNumber; }
			set
			{
				if (exportNumber != value)
				{
					exportNumber = value;
					isChanged = true;
					ReportPropertyChanged("ExportNumber");
				}
			}
		}

		private bool isSurveyDone = false;
		public bool IsSurveyDone
		{
			get { return isSurveyDone; }
			set
			{
				if (isSurveyDone != value)
				{
					isSurveyDone = value;
					isChanged = true;
					ReportPropertyChanged("IsSurveyDone");
				}
			}
		}

		private bool isAutoSaveProject = true;

		//AutoSave
		public bool IsAutoSaveProject
		{
			get { return isAutoSaveProject; }
			set
			{
				if (isAutoSaveProject != value)
				{
					isAutoSaveProject = value;
					isChanged = true;
					ReportPropertyChanged("IsAutoSaveProject");
				}
			}
		}

		/// <summary>
		/// Resolves to "...\Videos\DorleRex\AutoSave" in the user's Videos folder.
		/// </summary>
		private string autoSaveProjectPath = Path.Combine(new string[] { System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyVideos), "DorleRex\\AutoSave" });
		public string AutoSaveProjectPath
		{
			get { return autoSaveProjectPath; }
			set
			{
				if (autoSaveProjectPath != value)
				{
					autoSaveProjectPath = value;
					isChanged = true;
					ReportPropertyChanged("AutoSaveProjectPath");
				}
			}
		}

		/// <summary>
		/// Defaults to 10; this class applies no unit or range to it.
		/// </summary>
		private int autoSaveProjectTime = 10;
		public int AutoSaveProjectTime
		{
			get { return autoSaveProjectTime; }
			set
			{
				if (autoSaveProjectTime != value)
				{
					autoSaveProjectTime = value;
					isChanged = true;
					ReportPropertyChanged("AutoSaveProjectTime");
				}
			}
		}

		/// <summary>
		/// App.OnExit sets this to true and saves; nothing in this class sets it back to false.
		/// </summary>
		private bool isExitNormally = false;
		public bool IsExitNormally
		{
			get { return isExitNormally; }
			set
			{
				if (isExitNormally != value)
				{
					isExitNormally = value;
					isChanged = true;
					ReportPropertyChanged("IsExitNormally");
				}
			}
		}

		/// <summary>
		/// Because this field is public, XmlSerializer also writes it as its own element next to
		/// LastAutoSavedProject. Assigning the field directly skips isChanged and PropertyChanged,
		/// so a Save after such an assignment can write nothing.
		/// </summary>
		public string lastAutoSavedProject = string.Empty;
		public string LastAutoSavedProject
		{
			get => lastAutoSavedProject;
			set
			{
				if (lastAutoSavedProject != value)
				{
					lastAutoSavedProject = value;
					isChanged = true;
					ReportPropertyChanged("LastAutoSavedProject");
				}
			}
		}

		/// <summary>
		/// Public like lastAutoSavedProject, so it is serialized separately and direct writes
		/// bypass change tracking.
		/// </summary>
		public string lastOpenFileDir = string.Empty;
		public string LastOpenFileDir
		{
			get => lastOpenFileDir;
			set
			{
				if (lastOpenFileDir != value)
				{
					lastOpenFileDir = value;
					isChanged = true;
					ReportPropertyChanged("LastOpenFileDir");
				}
			}
		}
		#endregion
		#region Property changed
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Called only from setters after a value actually changes; the null check skips the call
		/// when nothing is subscribed.
		/// </summary>
		void ReportPropertyChanged(String propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
	}
}
