/*
 * Defines two delegate types and three static classes of string constants, grouped as event
 * actions, labels and screens. The classes hold only const fields, so each text is copied into the
 * calling code when it is compiled, and nothing in the classes runs. Several texts appear in more
 * than one class, so a value on its own doesn't show which class it came from.
 */
using System;
using System.Resources;

namespace SelleVan.Common
{
    /// <summary>
    /// EmptyAction takes no arguments and returns nothing. As a separate delegate type it doesn't
    /// convert to System.Action, even though the signatures match, so a variable of one type can't
    /// be assigned to the other.
    /// </summary>
    public delegate void EmptyAction();

    /// <summary>
    /// This Func is declared inside SelleVan.Common, so code in this namespace resolves
    /// Func&lt;,&gt; to it before System.Func from using System. Code in another namespace that
    /// imports both namespaces gets an ambiguous-name error and must qualify the name. Instances of
    /// the two types don't convert to each other.
    /// </summary>
    public delegate TResult Func<T, TResult>(T arg);

    #region EventActions
    /// <summary>
    /// Because these are const fields, each value is inlined into the assemblies that use it.
    /// Changing a text here has no effect on those assemblies until they are rebuilt. Any
    /// comparison with these values is by exact text, so spelling, case and spacing are part of the
    /// value.
    /// </summary>
    public static class EventActions
    {
        public const string ImportFileInEditing             = "Import File in editing";
        public const string ImportAVCHDInEditing            = "Import AVCHD in editing";
        public const string ImportFromMediaBrowserInEditing = "Import from MediaBrowser in editing";
        public const string ImportPowerPointInEditing       = "Import Power Point in editing";
        public const string ClickCaptureInEditing           = "Click capture in editing";
        public const string DragFilesFromWindowsExplorerToMyMedia = "Drag files from Windows Explorer to My Media";
        public const string DragFilesFromWindowsExplporerToProject = "Drag files from Windows Explporer to Project";
        public const string OpenEllemexVideoProject = "Open Ellemex Video project";
        public const string LowPlaybackQuality  = "Low playback quality";
        public const string MediumPlaybackQuality = "Medium playback quality";
        public const string HighPlaybackQuality = "High playback quality";
        public const string VeryHighPlaybackQuality = "Very High playback quality";
        public const string FullScreenPlayback  = "Full screen playback";
        public const string ExtendedScreenPlayback = "Extended screen playback";
        public const string UseMusicFitTools    = "Use music fit tools";
        public const string FitSlideShowToMusic = "Fit Slide Show to Music";
        public const string FitMusicToProject   = "Fit Music to Project";
        public const string UseDetectionTools   = "Use detection tools";
        public const string SceneDetection      = "Scene Detection";
        public const string AdSpotter           = "Ad Spotter";
        public const string MusicGrabber        = "Music Grabber";
        public const string UseAddToFavorites   = "Use add to favorites";
        public const string AddClipToFavorite   = "Add clip to favorite";
        public const string AddVideoEffectToFavorite = "Add video effect to favorite";
        public const string AddAudioEffectToFavorite = "Add audio effect to favorite";
        public const string AddTransitionToFavorite = "Add transition to favorite";
        public const string AddTextToFavorite   = "Add text to favorite";
        public const string SaveOwnTemplate     = "Save own template";        
        public const string SaveVideoEffectToMyEffects = "Save video effect to my effects";
        public const string SaveAudioEffectToMyEffects = "Save audio effect to my effects";
        public const string SaveTextEffectToMyTexts = "Save text effect to my texts";
        public const string SaveTransitionToMyTransitions = "Save transition to my transitions";
        public const string UseKeyframes        = "Use Keyframes";
        public const string UsePiP              = "Use PiP";
        public const string UseTheme            = "Use Theme";
        public const string ArchiveAssets       = "Archive assets";
        public const string UseRhythmSnap       = "Use RhythmSnap";
        public const string RecordAudio         = "Record audio";
        public const string TakeSnapshot        = "Take snapshot";
        public const string JogShuttle          = "Jog / Shuttle";
        public const string BRUsed              = "Background Rendering Used";
        public const string BRNotUsed           = "Background Rendering Not Used";
        public const string StartedWithBROn     = "Editing project started with BR on";
        public const string StartedWithBROff    = "Editing project started with BR off";
        public const string ClosedWithBROn      = "Editing project closed with BR on";
        public const string ClosedWithBROff     = "Editing project closed with BR off";
        /// <summary>
        /// EnableBR and DisableBR share the prefix "Enable Background Rendering &gt; " and differ
        /// only in the final On or Off. The '&gt;' is part of the text.
        /// </summary>
        public const string EnableBR            = "Enable Background Rendering > On";
        public const string DisableBR           = "Enable Background Rendering > Off";

        /// <summary>
        /// The portrait-named constants hold texts that say "Vertical". UsePortraitTheme has the
        /// same text as EventLabels.UsePortraitTheme.
        /// </summary>
        public const string EditPortraitVideo = "Edit Vertical Video";
        public const string OpenEllemexVideoportraitproject = "Open Ellemex Video Vertical project";
        public const string UsePortraitTheme = "Use Vertical Theme";
        public const string UseMyDayTheme = "Use My Day Theme";
        public const string UseActionTheme = "Use Action Theme";
        public const string UseLifeThemesPro = "Use LifeThemes Pro";
        /// <summary>
        /// Editing and ExportToFile have the same texts as EventLabels.Editing and
        /// EventLabels.ExportToFile.
        /// </summary>
        public const string Editing = "Editing";
        public const string ExportToFile = "Export to File";
        public const string ClickEllemexKnowHow = "Click Ellemex KnowHow PLUS";

        //1-click
        public const string EnableApplyRBBToNewlyAddedClips = "Enable apply RBB to newly added clips";
        public const string DisableApplyRBBToNewlyAddedClips = "Disable apply RBB to newly added clips";
        public const string ApplyRBBToOneClip = "Apply RBB to one clip";
        public const string UndoRBBToOneClip = "Undo RBB to one clip";
        public const string ApplyRBBToAllClips = "Apply RBB to all clips";
        /// <summary>
        /// The text begins with "Use dropzone &gt; ", so it is longer than the constant's name
        /// suggests.
        /// </summary>
        public const string OneClickVideoStory = "Use dropzone > 1-Click Video Story";
        public const string UseBonusTheme = "Use Bonus Theme";
        public const string UseBasicTheme = "Use Basic Theme";
        public const string ChangeDefaulttheme4OneClickVideoStory = "Change default theme for 1-Click Video Story";

        public const string EnableLiveGuide = "Enable LiveGuide";
        /// <summary>
        /// These are composite format strings with one placeholder. For example,
        /// string.Format(BonusThemeFormat, "Travel") gives "Bonus Theme - Travel". Formatting one
        /// with no argument throws FormatException.
        /// </summary>
        public const string BonusThemeFormat = "Bonus Theme - {0}";
        public const string MovieThemeFormat = "Movie Theme - {0}";

        /// <summary>
        /// The hardware-decoding pair differs only in its first word, Enable or Disable.
        /// </summary>
        public const string EnableHWA = "Enable hardware decoding";
        public const string DisableHWA = "Disable hardware decoding";

        //AI smart
        public const string GroupByDetectInfo = "Group by Detect info";
        public const string GroupByPersons = "Group by Persons";
        public const string GroupByPlaces = "Group by Places";
        public const string GroupByAITags = "Group by AI Tags";

        public const string Import8K = "Import 8K video in editing";

        /// <summary>
        /// Each effect kind has a plural text and a singular text that ends in a colon, for example
        /// "Add video effects" and "Add video effect:". The colon is part of the value, so text
        /// concatenated after it follows the colon directly.
        /// </summary>
        public const string AddEffects        = "Add effects";
        public const string AddVideoEffects   = "Add video effects";
        public const string AddVideoEffect    = "Add video effect:";
        public const string AddAudioEffects   = "Add audio effects";
        public const string AddAudioEffect    = "Add audio effect:";
        public const string AddTextEffects    = "Add text effects";
        public const string AddTextEffect     = "Add text effect:";
        public const string AddVideoTransitions = "Add video transitions";
        public const string AddVideoTransition  = "Add video transition:";
        public const string AddAudioTransitions = "Add audio transitions";
        public const string AddAudioTransition  = "Add audio transition:";
        public const string AddClipArtEffects   = "Add clip art effects";
        public const string AddClipArtEffect    = "Add clip art effect:";
        public const string AddBackgroundsEffects = "Add backgrounds effects";
        public const string AddBackgroundsEffect  = "Add backgrounds effect:";

        public const string OpenMotionTracker = "Open motion tracker";
        public const string ClickEllemexRecodeStickLink = "Ellemex recode stick link click";
        public const string OpenPhotoSnap = "Open PhotoSnap";

        //Subtitle
        public const string ImportSubtitle = "Successfully import a subtitle file";
        /// <summary>
        /// The subtitle action texts begin with "Successfully", except StartSpeechToText.
        /// EventLabels defines the same names ImportSubtitle, ExportSubtitle, StartSpeechToText and
        /// CreateS2TSubtitle with shorter texts; for example, EventLabels.ImportSubtitle is "Import
        /// subtitle".
        /// </summary>
        public const string ExportSubtitle = "Successfully export a subtitle file";
        public const string ExportSubtitleWithMedia = "Successfully export a subtitle file with export media";
        public const string StartSpeechToText = "Start speech to text dialog";
        public const string CreateS2TSubtitle = "Successfully create subtitles with speech to text";
    }
    #endregion

    #region EventLabels
    /// <summary>
    /// Some names repeat from EventActions with identical texts, such as UseMusicFitTools,
    /// SaveOwnTemplate and the theme names. Others share a name but have different texts, such as
    /// ImportSubtitle. The same const inlining applies.
    /// </summary>
    public static class EventLabels
    {
        public const string Editing                 = "Editing";
        public const string General                 = "General";
        public const string UseMusicFitTools        = "Use music fit tools";
        public const string UseDetectionTools       = "Use detection tools";
        public const string UseAddToFavorites       = "Use add to favorites";
        public const string SaveOwnTemplate         = "Save own template";

        public const string Authoring               = "Authoring";
        public const string ChangeDiscFormat        = "Change disc format";
        public const string UseAssetOptionsInContentScreen = "Use Asset Options in Content screen";
        public const string UseTrimOptionsInContentScreen  = "Use Trim Options in Content screen";
        public const string CreateMenus             = "Create menus";
        public const string Standard2DMenu          = "Standard 2D menu";
        public const string Animated2DMenu          = "Animated 2D menu";
        public const string Smart3DMenu             = "Smart 3D menu";
        public const string BurnVideoDisc           = "Burn Video Disc";
        public const string BurnAVCHD               = "Burn AVCHD";
        public const string ExportToFile            = "Export to File";
        public const string ExportToAudio           = "Export to audio";

        public const string BackgroundRendering     = "Background Rendering";
        /// <summary>
        /// The text "EllemexKnowHow" has no space, unlike the text of
        /// EventActions.ClickEllemexKnowHow.
        /// </summary>
        public const string EllemexKnowHow             = "EllemexKnowHow";

        public const string UsePortraitTheme        = "Use Vertical Theme";
        public const string UseMyDayTheme           = "Use My Day Theme";
        public const string UseActionTheme          = "Use Action Theme";
        public const string UseLifeThemesPro        = "Use LifeThemes Pro";

        public const string UseBonusTheme           = "Use Bonus Theme";
        public const string UseBasicTheme           = "Use Basic Theme";

        public const string EditingOrAuthoring      = "Editing or Authoring";

        public const string Librarybrowsing         = "Library browsing";

        /// <summary>
        /// The name needs a prefix because a C# identifier can't begin with a digit, as in 8K.
        /// </summary>
        public const string Label8K                 = "8K";

        public const string LabelAddEffects         = "Add effects";

        public const string ImportSubtitle          = "Import subtitle";
        public const string ExportSubtitle          = "Export subtitle";
        public const string ExportSubtitleWithFile  = "Export subtitle with file";
        public const string StartSpeechToText       = "Start speech to text";
        public const string CreateS2TSubtitle       = "Create S2T subtitle";
    }
    #endregion

    #region EventScreens
    /// <summary>
    /// Screen texts are compared as plain strings. ExportScreen ("Export screen") and
    /// ExportPageScreen ("Export") are different values.
    /// </summary>
    public static class EventScreens
    {
        public const string HomeScreen          = "Home screen";
        public const string EditingScreen       = "Editing screen";
        public const string ContentScreen       = "Content screen";
        public const string ExportScreen        = "Export screen";
        public const string MenuEditingScreen   = "Menu editing screen";
        /// <summary>
        /// The text is "Timeline editing", without the word "screen" that most other constants here
        /// include.
        /// </summary>
        public const string TimelineEditingScreen = "Timeline editing";
        public const string ExportPageScreen    = "Export";
    }
    #endregion
}
