/*
 * Holds the program's saved settings, plus a lookup used to work out the aspect ratio a video
 * really shows. VMDHelper matches a frame size and declared aspect ratio against a fixed table of
 * pixel shapes. From that it tells whether the picture is stretched and what ratio it displays.
 * Configuration groups the section classes, each a set of public fields with defaults. Load reads
 * them from an XML file through XmlSerializer, or creates and saves defaults when the file is
 * absent, and then FixConfig adjusts values for this machine. Save writes the whole object back,
 * and CleanTempFolder removes leftover entries named NV plus ten digits from the temporary folder.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.IO;
using System.Diagnostics;
using System.Security;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Media;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SelleVan.Common
{
    /// <summary>
    /// NOTE: do not change the default value of each section
    /// If any default value need to changed in the eariler version, it need add in FixConfig.
    /// </summary>
    public static class VMDHelper
    {
        /// <summary>
        /// One row of the table: a frame size, the aspect ratio declared for it, and a pixel shape
        /// whose width and height multiply the frame's width and height to give the shown ratio.
        /// </summary>
        private class OverScanItem
        {
            public VMDResolution res;
            public VMDAspectRatio ar;
            public VMDResolution pixel;

            public OverScanItem(VMDResolution res, VMDAspectRatio ar, VMDResolution pixel)
            {
                this.res = res;
                this.ar = ar;
                this.pixel = pixel;
            }
        }
        
        /// <summary>
        /// Searched in order by TryGetSampleSize. Each frame size and declared ratio pair appears
        /// at most once, but several frame sizes appear under both 4:3 and 16:9 with different
        /// pixel shapes, so the ratio is part of the key. Rows with a 1:1 pixel, such as 1920x1080
        /// at 16:9, give exactly the declared ratio.
        /// </summary>
        private static OverScanItem[] OverScanDict = new OverScanItem[] 
        {
            new OverScanItem(VMDResolution.FromInt(1280, 720),   VMDAspectRatio.From16x9(), VMDResolution.FromInt(1, 1)),
            new OverScanItem(VMDResolution.FromInt(1920, 1080),  VMDAspectRatio.From16x9(), VMDResolution.FromInt(1, 1)),
            
            new OverScanItem(VMDResolution.FromInt(640,480),     VMDAspectRatio.From4x3(), VMDResolution.FromInt(1, 1)),
            new OverScanItem(VMDResolution.FromInt(720,576),     VMDAspectRatio.From4x3(), VMDResolution.FromInt(12, 11)),
            new OverScanItem(VMDResolution.FromInt(352,288),     VMDAspectRatio.From4x3(), VMDResolution.FromInt(12, 11)),
            new OverScanItem(VMDResolution.FromInt(720,480),     VMDAspectRatio.From4x3(), VMDResolution.FromInt(10, 11)),
            new OverScanItem(VMDResolution.FromInt(352,240),     VMDAspectRatio.From4x3(), VMDResolution.FromInt(10, 11)),

            new OverScanItem(VMDResolution.FromInt(720,576),     VMDAspectRatio.From16x9(), VMDResolution.FromInt(16, 11)),
            new OverScanItem(VMDResolution.FromInt(528,576),     VMDAspectRatio.From4x3(), VMDResolution.FromInt(16, 11)),
            new OverScanItem(VMDResolution.FromInt(720,480),     VMDAspectRatio.From16x9(), VMDResolution.FromInt(40, 33)),
            new OverScanItem(VMDResolution.FromInt(528,480),     VMDAspectRatio.From4x3(), VMDResolution.FromInt(40, 33)),
            new OverScanItem(VMDResolution.FromInt(352,576),     VMDAspectRatio.From4x3(), VMDResolution.FromInt(24, 11)),
            new OverScanItem(VMDResolution.FromInt(480,576),     VMDAspectRatio.From16x9(), VMDResolution.FromInt(24, 11)),
            new OverScanItem(VMDResolution.FromInt(352,480),     VMDAspectRatio.From4x3(), VMDResolution.FromInt(20, 11)),
            new OverScanItem(VMDResolution.FromInt(480,480),     VMDAspectRatio.From16x9(), VMDResolution.FromInt(20, 11)),
            new OverScanItem(VMDResolution.FromInt(352,576),     VMDAspectRatio.From16x9(), VMDResolution.FromInt(32, 11)),
            new OverScanItem(VMDResolution.FromInt(352,480),     VMDAspectRatio.From16x9(), VMDResolution.FromInt(80, 33)),
            new OverScanItem(VMDResolution.FromInt(480,576),     VMDAspectRatio.From4x3(), VMDResolution.FromInt(18, 11)),
            new OverScanItem(VMDResolution.FromInt(480,480),     VMDAspectRatio.From4x3(), VMDResolution.FromInt(15, 11)),
            new OverScanItem(VMDResolution.FromInt(528,576),     VMDAspectRatio.From16x9(), VMDResolution.FromInt(64, 33)),
            new OverScanItem(VMDResolution.FromInt(528,480),     VMDAspectRatio.From16x9(), VMDResolution.FromInt(160, 99)),

            new OverScanItem(VMDResolution.FromInt(1440,1080),   VMDAspectRatio.From16x9(), VMDResolution.FromInt(4, 3)),
            new OverScanItem(VMDResolution.FromInt(1280,1080),   VMDAspectRatio.From16x9(), VMDResolution.FromInt(3, 2)),
            new OverScanItem(VMDResolution.FromInt(960,1080),    VMDAspectRatio.From16x9(), VMDResolution.FromInt(2, 1))
        };

        /// <summary>
        /// Returns true only when the frame size and declared ratio are in the table and the ratio
        /// they produce differs from the declared one. Unknown sizes, other declared ratios and
        /// rows that match exactly all give false.
        /// </summary>
        public static bool HasOverScan(VMDResolution res, VMDAspectRatio dar)
        {
            if (dar.Is16x9 || dar.Is4x3)
            {
                VMDResolution pixel;
                if (TryGetSampleSize(res, dar, out pixel))
                {
                    // For 720x480 at 16:9 the pixel is 40:33, so (720*40)/(480*33) = 28800/15840 ≈
                    // 1.818, which is not close to 16/9 ≈ 1.778, so overscan is reported. For
                    // 1920x1080 at 16:9 the result is 1920/1080 = 16/9, so none is reported.
                    double realRatio = ((double)res.Width * (double)pixel.Width) / 
                        ((double)res.Height * (double)pixel.Height);
                    // Closeness is judged by DoubleUtilities.AreClose rather than ==, since both
                    // sides come from floating-point division.
                    if (!DoubleUtilities.AreClose(dar.Is16x9 ? 16.0 / 9.0 : 4.0 / 3.0, realRatio))
                    { return true; }
                }
            }
            return false;
        }

        /// <summary>
        /// Prefers the table: a known frame size and declared ratio give width times pixel width
        /// over height times pixel height. Otherwise it falls back to the declared ratio's
        /// DoubleValue for 4:3 and 16:9, and to the plain frame proportion for any other declared
        /// ratio.
        /// </summary>
        public static double GetRealDisplayAspectRatio(VMDResolution res, VMDAspectRatio dar)
        {
            if (dar.Is16x9 || dar.Is4x3)
            {
                VMDResolution pixel;
                if (TryGetSampleSize(res, dar, out pixel))
                {
                    // Example: 1440x1080 at 16:9 has a 4:3 pixel, so (1440*4)/(1080*3) = 5760/3240
                    // ≈ 1.778.
                    return ((double)res.Width * (double)pixel.Width) / 
                        ((double)res.Height * (double)pixel.Height);
                }
            }
            double ratio = 1.0;

            // Reached only after a table miss. The same test repeats so that the declared ratio is
            // used only when it is one of the two known shapes.
            if (dar.Is16x9 || dar.Is4x3)
            {
                ratio = dar.DoubleValue;
            }
            else
            {
                // This is double division, so a height of zero yields infinity, or NaN when the
                // width is also zero, instead of throwing.
                ratio = (double)res.Width / (double)res.Height;
            }

            return ratio;
        }
        
        /// <summary>
        /// A linear scan that returns the first row whose frame size and declared ratio both
        /// compare equal through their == operators.
        /// </summary>
        private static bool TryGetSampleSize(VMDResolution res, VMDAspectRatio ar, out VMDResolution pixel)
        {
            // Assigned before the loop because an out parameter must be set on every path. On a
            // miss the caller gets a 1:1 pixel along with false.
            pixel = VMDResolution.FromInt(1, 1);
            foreach (OverScanItem item in OverScanDict)
            {
                if (item.res == res && item.ar == ar)
                {
                    pixel = item.pixel;
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Window state; the public fields here are saved with the configuration by XmlSerializer.
    /// </summary>
    public class MainWindowSection
    {
        public int ShowMode = 0;
        
        public Rect StarupRect = new System.Windows.Rect();
        
        public int BatteryWarningTimes = 0;

        public bool ShowBatteryWarning = true;
        /// <summary>
        /// When ShowBatteryWarning is true this always returns true and leaves the counter alone.
        /// Otherwise each call counts as one request and only every third returns true, so callers
        /// should call it once per chance to show the warning.
        /// </summary>
        public bool CanShowBatteryWarning()
        {
            if (ShowBatteryWarning)
            {
                return true;
            }
            else
            {
                // Starting from 0, calls one and two raise the count to 1 and 2 and return false.
                // Call three reaches 3, resets it to 0 and returns true. The count is a saved
                // field, so the cycle carries across Save and Load.
                BatteryWarningTimes++;
                if (BatteryWarningTimes >= 3)
                {
                    BatteryWarningTimes = 0;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }

    /// <summary>
    /// Field initializers run whenever the section is constructed, including when XmlSerializer
    /// builds it before filling it from the file. An element missing from an older file therefore
    /// keeps the default written here.
    /// </summary>
    public class EditingSection
    {
        public ToolTipShowType ToolTipsDisplay = ToolTipShowType.Long;

        public int ScaleUIToolTipTimes = 0;
        public string SavePictureDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        public bool UseSystemDefaultStyle = false;
        public bool IsAutoRemoveBlackBar = false;
        /// <summary>
        /// Built from the TEMP environment variable at construction. If TEMP is unset, the null
        /// concatenates as empty and leaves only the fixed folder suffix. CleanTempFolder uses this
        /// path when called without an argument.
        /// </summary>
        public string TemporaryFilePath = Environment.GetEnvironmentVariable("TEMP") + @"\EllemexVideo";
        public string ImportPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\EllemexVideo\ImportedVideo";
        public SavedPictureFormat SavePictureFormat = SavedPictureFormat.Png;
        public string OpenFileDialogInitialDirectory = string.Empty;
        public int NEEOOPRemainMemory = 2000; //2000 MB
        /// <summary>
        /// Enum fields with no initializer, like this one, start at the enum's zero value in a
        /// fresh section.
        /// </summary>
        public DefaultScaleType DefaultScale;
        public bool IsEnableHardware4Decode = false;
        public bool IsFirstUseHWA = true;
        public int SelectedDecodeHardwareIndex = 0;
        public string SaveTemplateInitialDirectory = string.Empty;
        public int ImportUnsupportedAudioOption = 0;
        public int HWAToolTipCount = 0;
        public bool IsDarkMode = true;
        public bool IsAdDetectionCombine = false;
        public double SceneDetectionSensitivity = 0.6;
        public string ExportMusicDirectory = string.Empty;
        public bool IsSubtitleGuideShown = false;
        public bool IsEnableHWA = false;
        public string CPUInfo = string.Empty;
        public string GPUInfo = string.Empty;
        public string MemoryInfo = string.Empty;
        // The Motion Tracker's (040) settings.
        public TrackingMethod TrackingMethod = TrackingMethod.Segment;
        public string OpenVideoInitialDirectory = string.Empty;
        public string OpenProjectInitialDirectory = string.Empty;
        public string ImageEffectDirectory = string.Empty;
        public string OSName = string.Empty;
        public bool IsFaceTrackingAutoStarted = false;
        public bool IsSwitchModeTipShowed = false;
        public int MinFaceTrackingBox = 5;
        public bool SurveyDisabled = false;
        public bool SurveyFirstShown = false;
        public bool SurveySecondShown = false;
        public int SurveyExportCounter = 0;
    }

    /// <summary>
    /// Linked-audio behavior defaults to UnlinkAndDelete; TrackOperateMode starts at its enum's
    /// zero value.
    /// </summary>
    public class EffectSection
    {
        public LinkedAudioBehavior LinkedAudioBehavior = LinkedAudioBehavior.UnlinkAndDelete;
        public TrackOperateMode TrackOperateMode;
    }

    /// <summary>
    /// The two mode aspect ratios are stored as plain doubles, so 16/9 is saved as its decimal
    /// value, about 1.778.
    /// </summary>
    public class PreviewSection
    {
        public bool IsSnappingToGuide = true;
        public bool IsSnappingToObject = true;
        public bool IsGuidelineVisible = false;
        public bool IsRulerVisible = false;
        public bool IsSafeAreaVisible = false;
        public PreviewSize PreviewSize = PreviewSize.QualityMedium;
        public FullScreenMode FullScreenMode = FullScreenMode.FullScreenNormal;
        public PreviewRenderMode RenderMode;
        public bool IsPreviewLog = false;
        public bool IsAutoQualityMode = true;
        public double PreviewAdvModeAspectRatio = 16.0 / 9.0;
        public double PreviewExpModeAspectRatio = 16.0 / 9.0;
        public double PretrimWidth = 600.0;
        public double PretrimHeight = 500.0;
    }

    /// <summary>
    /// Asset durations and library grouping, sorting and view settings; every field has an
    /// initializer, so a fresh section is complete.
    /// </summary>
    public class AssetsSection
    {
        public int PictureDuration = 4; //4 second
        public int VideoEffectDuration = 4;
        public int TextEffectDuration = 4;
        public int VideoTransitionDuration = 1;
        public int AudioTransitionDuration = 1; 

        public GroupMode VideoGroupGroupMode = GroupMode.None;
        public GroupMode AudioGroupGroupMode = GroupMode.MyAudio;
        public GroupMode PictureGroupGroupMode = GroupMode.None;
        public SortMode VideoGroupSortMode = SortMode.Name;
        public SortMode AudioGroupSortMode = SortMode.MyAudio;
        public SortMode PictureGroupSortMode = SortMode.Name;
        public ViewMode EffectViewMode = ViewMode.ThumbnailMode;
        public ViewMode MediaDataViewMode = ViewMode.ThumbnailMode;
        public int MedidaDataSelectedTab = 0;
        public int ZoomSliderValue = 125; //125%
        public int EffectSelectedTab = 5;
        public double EffectCategoryViewWidth = 1.0;
        public double EffectViewWidth = 1.0;
        public double PropertyViewWidth = 0.0f;
        public double PrePropertyViewWidth = 0.0f;
        public bool IsPropertyShowed = true;
        public int ImportLimitation = 2000;
        public bool StablizeVideoVisible = true;
        public bool FastSlowMotionVisible = true;
        public double RhythmDetectSensitivity = 50.0; //50%
    }

    /// <summary>
    /// Saved under the Timeline element name, which XmlSerializer takes from the field in
    /// Configuration, not from this class name.
    /// </summary>
    public class TimelineSetion
    {
        public AudioChannel AudioChannel = AudioChannel.Stereo;
        public int CustomWidth = 720;
        public int CustomHeight = 576;
        public VideoResolution VideoResolution = VideoResolution.TV_Widescreen;
        public SampleFormat VideoFormat = SampleFormat.PAL;
        public double FrameRate = 25.0;
        public ProjectMode LastProjectMode;
        public int ObjectLimitation = 2000;
        public double TimelineHeight = 307.0;
        public double StoryBoardHeight = 266.0;
    }

    /// <summary>
    /// Every flag starts false. Configuration exposes this one instance both as ConfirmDialog and
    /// as Comfirm.
    /// </summary>
    public class ConfirmDialogSection
    {
        // Confirm dialog
        public bool ProjectSettingChanged = false;
        public bool TimelineSettingChanged = false;
        public bool TimelineSettingNotCompatible = false;
        public bool DeleteAsset = false;
        public bool PreviewFailed = false;
        public bool NotEnoughHandlingLength = false;
        public bool EasyModeToAdvancedMode = false;
        public bool OpenExpandWarnningInEasyMode = false;
        public bool OpenExpandWarnningInAdvancedMode = false;
        public bool OverwritePip = false;
        public bool UnlinkAndDeleteWarning = false;
        public bool LinkedAudioDeleteWarningInAdvancedMode = false;
        public bool SnapToBeatMarkerWarningInEasyMode = false;
        public bool SnapToBeatMarkerWarningInAdvancedMode = false;
        public bool UseTransitionsWhenSnappingClips = false;
        public bool SeamlessMusicRhythmDetectWarning = false;
        public bool SpeechRecognitionDisclaimerAgreed = false;
        public bool KeepManuallyRhythmDetectMarkers = false;
        public bool BatteryWarning = false;
        public bool MultiExport = false;
        public bool MultiExportWarning = false;
        public bool AdCombineWarning = false;
        public bool ChangeVideoModeWanring = false;
        public int LastChangeVideModeRet = 0;
        // The Motion Tracker's (040) "don't show again" answers.
        public bool SaveSegmentProject = false;
        public bool FinishEditing = false;
        public bool AddEffect = false;
    }

    public class MovieWizardSection
    {
        //theme
        public Guid ThemeGuid = new Guid("{FDA801E0-C7AB-44A7-8684-84084408144C}");
        public Guid PortraitThemeGuid = new Guid("{49B34662-413D-4314-BF0E-489F242C5D3F}");
        public string CustomThemePath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Ellemex\Content\MovieWizard";
        public string CustomDiscMenuPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Ellemex\Content\DiscMenu";
        public string CustomFontPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Ellemex\Content\Fonts";
        public string ThemeUnexpandedCategory = string.Empty;

        public bool ApplySceneDetection = false;

        //Tip
        public uint TipCount = 0;
        public uint DefaultOneClickTipCount = 0;

        /// <summary>
        /// TipCount values 0 through 3 allow the tip, and 4 or more hide it; the same rule applies
        /// to DefaultOneClickTipCount. Being get-only, neither property is saved by XmlSerializer.
        /// </summary>
        public bool CanShowTip
        {
            get { return (TipCount <= 3); }
        }

        public bool CanShowDefaultOneClickTip
        {
            get { return (DefaultOneClickTipCount <= 3); }
        }
        public bool IsPanZoomEnabled = true;
        
        public bool IsThemeMusicEnabled = true;
        public double MusicBalance = 40.0;//40%
        
        public Guid OneClickDiscMenuGuid = new Guid("{8EE45542-BB4B-4788-B860-2512A9665C3C}");
        public Guid OneClickThemeGuid = new Guid("{FDA801E0-C7AB-44A7-8684-84084408144C}");
        public Guid VerticalOneClickThemeGuid = new Guid("{49B34662-413D-4314-BF0E-489F242C5D3F}");
    }

    /// <summary>
    /// MainFolder is read from AppData when the section is constructed; a value stored in the file
    /// replaces it.
    /// </summary>
    public class BGRenderingSection
    {
        public bool IsEnabled = false;
        public BGRenderingMode Mode;
        
        public string MainFolder = AppData.AppDataRenderedFolder;
        
        public bool ShowIndicator = false;
        public uint MaxRenderedSize = 5 * 1024;// 5GB
        
        public BGRenderingCodec Codec = BGRenderingCodec.Mpeg2;
        
        public int Sensitivity = 20000;
        
        public uint RefreshPeriod = 1000;
    }

    public class PipEffectSection
    {
        public Guid TemplateGuid = Guid.Empty;
        public string BackgroundImage = string.Empty;
        public int PipEffectDuration = 0;
        public StretchType StretchType;
        public StretchOption StretchOption;
        public string PipUnexpandedCategory = string.Empty;
        public double ScrollPosition = 0.0f;

        public string BackgroundImageThumbnail = string.Empty;
    }

    /// <summary>
    /// IsEditingDebugEnable is overwritten by FixConfig on every Load, so its stored value does not
    /// survive reloading.
    /// </summary>
    public class DebugSection
    {
        public bool IsMovieWizardLogged = false;
        public bool IsEditingDebugLogged = false;
        public bool AllowDefaultPropertyUI = false;
        public bool IsEditingDebugEnable = false;
        public bool IsObjectsNumberLogged = false;
        public bool UseTestServer = false;
    }

    /// <summary>
    /// AutoSaveDirectory, like the other folder defaults, is computed from the user's documents
    /// folder at construction.
    /// </summary>
    public class ProjectsSection
    {
        public bool IsAutoLoadEnable = false;
        public bool IsExitNormally = false;
        public bool IsFXHardwareAccelerateEnable = false;
        public bool IsEncodeSlideshowAsMovieEnable = false;
        public bool IsAISRHardwareEnabled = true;

        public int MaxProjectsCount = 20;
        public bool IsRecentProjectsVisible = true;

        public bool IsAutoSaveEnable = true;
        public int AutoSaveInterval = 10; //10 minutes

        public string AutoSaveDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\EllemexVideo\AutoSave";
        public string AutoLoadProject = string.Empty;
        public string LastAutoSavedProject = string.Empty;
        public string DocPathNameForAutoSave = string.Empty;
    }

    public class DropZoneSection
    {
        public DropZoneProjectType DropZoneProjectType;
    }

    public class TemplateSection
    {
        public double TemplateDialogWidth = 1100.0;
        public double TemplateDialogHeight = 720.0;
    }

    /// <summary>
    /// The index fields are plain ints with no range check in this class.
    /// </summary>
    public class ExportSection
    {
        public bool IsExportHardwareChecked = false;
        public bool IsExportHardwareShowed = false;
        public bool IsExportAISREnabled = true;
        public bool IsShutdownPCEnabled = false;
        public bool IsExportSubtitleEnabled = false;
        public int ExportHardwareIndex = 0;
        public int ExportAISRIndex = 0;
        public int ExportShutdownPCIndex = 0;
        public string ExportFormatName = string.Empty;
    }

    /// <summary>
    /// Root object of the configuration file. Obtaining it through Load runs FixConfig;
    /// constructing it directly gives defaults only.
    /// </summary>
    public class Configuration
    {
        /// <summary>
        /// Fixed path under AppData.AppDataFolder, computed once when the class is first used; Load
        /// and Save both use it.
        /// </summary>
        private static string configFilePath = AppData.AppDataFolder + "\\SelleVan.config";

        /// <summary>
        /// Each section is created here, so a new Configuration is fully populated, and a section
        /// absent from the file stays at its defaults after deserialization.
        /// </summary>
        public MainWindowSection MainWindow = new MainWindowSection();
        
        public EditingSection Editing = new EditingSection();
        
        public PreviewSection Preview = new PreviewSection();
        
        public AssetsSection Assets = new AssetsSection();
        
        public TimelineSetion Timeline = new TimelineSetion();
        
        public ConfirmDialogSection ConfirmDialog = new ConfirmDialogSection();

        /// <summary>
        /// The same section under 040's name; it is written once, as ConfirmDialog.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ConfirmDialogSection Comfirm
        {
            // Returns whatever ConfirmDialog currently holds, so after ReLoad swaps that section
            // this returns the new one.
            get { return ConfirmDialog; }
        }
        
        public MovieWizardSection MovieWizard = new MovieWizardSection();
        
        public BGRenderingSection BGRendering = new BGRenderingSection();
        
        public PipEffectSection PipEffect = new PipEffectSection();
        
        public EffectSection Effect = new EffectSection();
        
        public DebugSection Debug = new DebugSection();
        
        public ProjectsSection Projects = new ProjectsSection();

        public DropZoneSection DropZone = new DropZoneSection();

        public TemplateSection TemplateSettings = new TemplateSection();

        public ExportSection Export = new ExportSection();

        public CustomSettingsSection CustomSettings = new CustomSettingsSection();

        public SegmentSection Segment = new SegmentSection();
        
        /// <summary>
        /// Any exception, including a malformed file, is logged and yields defaults that are not
        /// saved. The file on disk stays as it was until the next Save overwrites it.
        /// </summary>
        internal static Configuration Load()
        {
            try
            {
                Configuration config;
                if (File.Exists(configFilePath))
                {
                    // This FileStream overload requests read and write access, so a file that
                    // cannot be opened for writing also ends in the catch.
                    using (Stream s = new FileStream(configFilePath, FileMode.Open))
                    {
                        s.Seek(0, SeekOrigin.Begin);
                        XmlSerializer xs = new XmlSerializer(typeof(Configuration));
                        // If the root is not a Configuration, the as cast gives null, FixConfig
                        // then throws, and the catch returns defaults.
                        config = xs.Deserialize(s) as Configuration;
                        s.Close();
                    }
                    config.FixConfig();
                }
                else
                {
                    // With no file yet, defaults are fixed and written at once, so the next run
                    // finds a file.
                    config = new Configuration();
                    config.FixConfig();
                    config.Save();
                }

                return config;
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
            }

            return new Configuration();
        }

        /// <summary>
        /// Builds a fresh Configuration through Load and copies twelve section references from it.
        /// MainWindow, Effect, DropZone, CustomSettings and Segment keep their current objects.
        /// Code still holding an old section object keeps seeing the old values.
        /// </summary>
        public void ReLoad()
        {
            Configuration newConfig = Configuration.Load();
            this.Editing = newConfig.Editing;
            this.Assets = newConfig.Assets;
            this.BGRendering = newConfig.BGRendering;
            this.ConfirmDialog = newConfig.ConfirmDialog;
            this.Debug = newConfig.Debug;
            this.MovieWizard = newConfig.MovieWizard;
            this.PipEffect = newConfig.PipEffect;
            this.Preview = newConfig.Preview;
            this.Timeline = newConfig.Timeline;
            this.Projects = newConfig.Projects;
            this.TemplateSettings = newConfig.TemplateSettings;
            this.Export = newConfig.Export;
        }

        /// <summary>
        /// Errors such as a missing folder are reported through NVTrace.ExceptionOutput and not
        /// rethrown, so callers cannot tell that saving failed.
        /// </summary>
        public void Save()
        {
            try
            {
                // Serializing into memory first means a failure there happens before the file is
                // opened, so the old file is not truncated.
                using (MemoryStream ms = new MemoryStream())
                {
                    XmlSerializer xs = new XmlSerializer(typeof(Configuration));
                    xs.Serialize(ms, this);
                    ms.Seek(0, SeekOrigin.Begin);
                    // FileMode.Create replaces any existing file, truncating it before the new
                    // bytes are written.
                    using (Stream fs = new FileStream(configFilePath, FileMode.Create, FileAccess.ReadWrite))
                    {
                        fs.Write(ms.ToArray(), 0, (int)ms.Length);
                    }
                }
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }
        }

        /// <summary>
        /// Check the folder name is NVExxXX format
        /// ex: NVEF12345
        /// </summary>
        /// <param name="folderName"></param>
        /// <returns></returns>
        public bool IsTempFileName(string folderName)
        {
            // Only the first seven characters are checked; anything after them is not inspected. A
            // null argument throws on Length.
            if (folderName.Length < 7)
            { return false; }

            if (!folderName.StartsWith("NVE"))
            { return false; }

            // Positions 3 to 6 must each be a digit or an uppercase letter A to Z. NVEF12345
            // passes, while NVEf123 fails at the lowercase f.
            for (int i = 3; i < 7; i++)
            {
                if (folderName[i] > '9' || folderName[i] < '0')
                {
                    if (folderName[i] > 'Z' || folderName[i] < 'A')
                    { return false; }
                }
            }

            return true;
        }

        /// <summary>
        /// Check the folder name is NVXXXXXXXXXX format
        /// ex: NV1234567890
        /// </summary>
        /// <param name="folderName"></param>
        /// <returns></returns>
        public bool IsTempFolderName(string folderName)
        {
            // Requires NV plus ten digits in the first twelve characters, and longer names pass if
            // those match. NV1234567890.tmp counts, while NVE123456789 fails at the E.
            if (folderName.Length < 12)
            { return false; }

            if (!folderName.StartsWith("NV"))
            { return false; }

            for (int i = 2; i < 12; i++)
            {
                if (folderName[i] > '9' || folderName[i] < '0')
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Delete the temp folder and the garbage file
        ///
        /// Folder Name: NVExxXX + files
        /// File Name: NV1234567890 + folders
        /// </summary>
        public void CleanTempFolder(string tempFoler = "")
        {
            // An empty or null argument selects Editing.TemporaryFilePath.
            if(string.IsNullOrEmpty(tempFoler))
            {
                tempFoler = Editing.TemporaryFilePath;
            }

            if (Directory.Exists(tempFoler))
            {
                DirectoryInfo di = new DirectoryInfo(tempFoler);
                // Only the folder's direct entries are examined. They are first split into two
                // lists, and deleting happens afterwards.
                FileSystemInfo[] fses = di.GetFileSystemInfos();
                IList<string> folderList = new List<string>();
                IList<string> fileList = new List<string>();

                //divide the list to folderList and fileList
                foreach (FileSystemInfo folder in fses)
                {
                    // Both directories and files are selected by IsTempFolderName. A matching
                    // directory goes to folderList, a matching non-directory goes to fileList, and
                    // everything else is left alone.
                    if (folder is DirectoryInfo && IsTempFolderName(folder.Name))
                        folderList.Add(folder.FullName);

                    else if (IsTempFolderName(folder.Name))
                        fileList.Add(folder.FullName);
                }

                //delete the garbage folders in EllemexVideo folder
                foreach (string folderName in folderList)
                {
                    // Directories are deleted with their contents. Each deletion has its own empty
                    // catch, so a locked entry is skipped and the rest are still removed.
                    try
                    {
                        DirectoryInfo folderInfo = new DirectoryInfo(folderName);
                        if (folderInfo != null)
                            folderInfo.Delete(true);
                    }
                    catch { }
                }

                //delete the garbage files in EllemexVideo folder
                foreach (string fileName in fileList)
                {
                    // Files get the same per-entry handling: failures are ignored and nothing is
                    // reported to the caller.
                    try
                    {
                        FileInfo fileInfo = new FileInfo(fileName);
                        if (fileInfo != null)
                            fileInfo.Delete();
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Data between OSs or builds may be different, so fix it.
        /// </summary>
        private void FixConfig()
        {
            // Runs after every successful read or creation in Load, and before the first Save when
            // the file is new. It sets values that depend on this machine rather than on the
            // stored file.
            try
            {
                // Debug editing turns on exactly when AppData.EditingDebugFolder exists; if the
                // check throws, the value read from the file stays.
                Debug.IsEditingDebugEnable = Directory.Exists(AppData.EditingDebugFolder);
            }
            catch
            {
            }
        }
    }
}
