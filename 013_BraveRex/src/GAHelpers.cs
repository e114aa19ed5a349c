/*
 * String constants for usage tracking: a tracking id and domain, event actions grouped by
 * category, screen names, event labels and three level categories. They are const fields, so the
 * compiler inlines their text into each caller. A change therefore needs every assembly that uses
 * them to be rebuilt. The logged text is the string value, not the field name, so renaming a field
 * leaves the reported data unchanged.
 */
namespace BraveRex
{
    /// <summary>
    /// Account identifier and domain for the tracker, kept as constants beside the event strings.
    /// </summary>
    public static class APTTrack
    {
        public const string APTTrackingId = "YOUR_TRACKING_ID";
        public const string Domain = "www.vendor.example";
    }

    /// <summary>
    /// Event action names. The grouping comments name the category each block belongs to.
    /// </summary>
    public static class EventActions
    {
        //General category
        public const string Start = "Start";
        public const string Select = "Select";

        //Result category
        public const string StartAnalysis = "Start analysis";
        public const string AnalyzeFinished = "Analyze finished";
        public const string AnalyzeWithoutPhoto = "Analyze without photo";
        public const string AnalyzeWithTags = "Analyze with tags";
        public const string AnalyzeWithoutTags = "Analyze without tags";

        //View tag category
        public const string ViewTag = "View tag";

        //Save category
        public const string SaveTags = "Save tags";
        public const string RemoveTags = "Remove tags";
        public const string SaveTagsNo = "Save tags but no in message";
        public const string RemoveTagsNo = "Remove tags but no in message";
        public const string SaveAllTags = "Save all tags";
        public const string SaveSomeTags = "Save some tags";
        public const string RemoveAllTags = "Remove all tags";
        public const string RemoveSomeTags = "Remove some tags";

        //NMH category
        public const string GoToNMH = "Go to NMH";
        /// <summary>
        /// Derived actions are built from GoToNMH at compile time, e.g. "Go to NMH" + " in Timer"
        /// gives "Go to NMH in Timer". Editing GoToNMH changes all three derived values.
        /// </summary>
        public const string GoToNMHInTimer = GoToNMH + " in Timer";
        public const string GoToNMHInSaveTags = GoToNMH + " in 'save tags'";
        public const string GoToNMHInUnsavedTags = GoToNMH + " in 'unsaved tags'";
        public const string Market = "Market";
        public const string Download = "Download";

        /// <summary>
        /// These three actions sit under no category comment.
        /// </summary>
        public const string AutoCategorize = "Auto categorize";
        public const string CopyAllTags = "Copy all tags";
        public const string CopySomeTags = "Copy some tags";
    }

    /// <summary>
    /// Screen names to report, one constant per view.
    /// </summary>
    public static class GAScreens
    {
        public const string TimelineView = "Timeline View";
        public const string MusicBrowsing = "Browsing Music";
        public const string HomeScreen = "Home screen";
        public const string AnalyzeStart = "Analyze start";
        public const string AnalyzeProcess = "Analyze process";
        public const string ViewTagScreen = "View Tag screen";
        public const string SaveTagScreen = "Save tag screen";
        public const string GoToNMHScreen = "Go to NMH screen";
        public const string CopyTagScreen = "Copy Tag screen";
    }

    /// <summary>
    /// Labels repeat some action strings, e.g. SaveTags is "Save tags" in both classes. They are
    /// still separate constants, so changing one does not change the other.
    /// </summary>
    public static class Labels
    {
        public const string General = "General";

        public const string AnalyzeFinished = "Analyze finished";
        public const string SaveTags = "Save tags";
        public const string RemoveTags = "Remove tags";
        public const string GoToNMH = "Go to NMH";
        public const string AutoCategorize = "Auto categorize";
    }
    /// <summary>
    /// Category names for three levels, labelled "Level 1" to "Level 3".
    /// </summary>
    public static class EventCategories
    {
        public const string LevelOne = "Level 1";
        public const string LevelTwo = "Level 2";
        public const string LevelThree = "Level 3";
    }

}
