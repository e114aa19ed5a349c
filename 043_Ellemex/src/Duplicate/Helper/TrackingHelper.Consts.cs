/*
 * Three static classes of string constants, Screens, Labels and EventActions, supply the text
 * names for tracking, and LevelOne's members General and PhotoDuplicateManage share their names
 * with the two namespaces that declare LevelTwo and ContextScreen. All strings are const, so their
 * values are copied into callers at compile time, and changing one needs a rebuild of every
 * assembly that reads it. Several values repeat across classes, such as "Remove duplicates" in all
 * three.
 */
using Ellemex.Duplicate.Helper.General;
using Ellemex.Duplicate.Helper.PhotoDuplicateManage;

namespace Ellemex.Duplicate.Helper
{
    public static class Screens
    {
        #region General Page
        public const string HomeView = "Home View";
        public const string DuplicateView = "Duplicate View";
        public const string SummaryView = "Summary View";
        public const string FolderDetailView = "Folder Detail View";
        public const string ImageDetailView = "Image Detail View";
        public const string SimilarView = "Similar View";
        public const string SimilarDetailView = "Similar Detail View";
        public const string ToDeleteView = "To Delete View";

        #endregion

        #region print happend screen details
        public const string HappenedScreen = "Happend Screen";
        /// <summary>
        /// Unlike its neighbours, the value "UserData" has no space and does not echo the
        /// constant's name.
        /// </summary>
        public const string CustomScreen = "UserData";
        #endregion

        #region For selection of integration
        public const string SelectFolderView = "Select Folder View";
        #endregion

        #region For exact detection integration
        public const string StartExactDetection = "Start exact detection";
        public const string FinishDetectionWithoutExactDuplicates = "Finish exact detection without exact duplicates";
        /// <summary>
        /// This text equals Labels.FinishDetection and EventActions.FinishDetection, while
        /// Screens.FinishDetection below reads just "Finish detection".
        /// </summary>
        public const string FinishExactDetection = "Finish exact detection";
        public const string FinishDetectionWithExactDuplicates = "Finish exact detection with exact duplicates";
        public const string ExactDuplicateFoldersDetailView = "Exact Duplicate Folders Detail View";
        public const string ExactDuplicateImagesDetailView = "Exact Duplicate Images Detail View";
        public const string ExactStatisticsView = "Exact Statistics view";
        public const string OptionsView = "Options view";
        public const string ExactDuplicatesPreparing = "Exact duplicates preparing";
        public const string ExactImageDetection = "Exact image detection";
        public const string ExactFolderDetection = "Exact folder detection";
        public const string Start = "Start";
        public const string ExactDuplicateDetailView = "Exact Duplicate Detail View";
        public const string RemoveDuplicates = "Remove duplicates";
        /// <summary>
        /// The three removal variants form a graded set; EventActions words them differently, e.g.
        /// "Remove duplicates without change" against "Remove without changes" here.
        /// </summary>
        public const string RemoveWithoutChanges = "Remove without changes";
        public const string RemoveWithReducedChanges = "Remove with reduced changes";
        public const string RemoveWithALotOfChanges = "Remove with a lot of changes";
        public const string FinishDetection = "Finish detection";
        #endregion


        #region For similar detection integration
        public const string FinishSimilarDetection = "Finish similar detection";
        public const string SimilarImagesView = "Similar Images View";
        /// <summary>
        /// A composite format string with one slot: string.Format(Screens.SimilarCategoryView,
        /// "Resized") gives "Resized view", and used unformatted the braces stay in the text.
        /// </summary>
        public const string SimilarCategoryView = "{0} view";
        public const string SimilarityLevel = "Similarity Level";
        public const string RemoveSimilarImage = "Remove similar image";
        #endregion
    }

    /// <summary>
    /// Several labels equal an EventActions or Screens value exactly, e.g. NDMStart matches
    /// EventActions.NDMStart, so editing the text in one class does not carry over to the other.
    /// </summary>
    public static class Labels
    {
        #region General Page
        public const string EllemexKnowHow = "EllemexKnowHow";
        public const string NDMStart = "NDM start";
        public const string General = "General";
        #endregion

        #region For exact detection integration
        public const string UserDataComplexity = "User Data complexity";
        /// <summary>
        /// Named FinishDetection, but its text is "Finish exact detection", the same as
        /// Screens.FinishExactDetection.
        /// </summary>
        public const string FinishDetection = "Finish exact detection";
        public const string CheckDuplicatesInDetail = "Check duplicates in detail";
        public const string RemoveDuplicates = "Remove duplicates";
        #endregion

        #region for footer link
        public const string Options = "Options";
        #endregion

        #region For similar detection integration
        public const string EllemexKnowHowPLUS = "EllemexKnowHow PLUS";
        public const string CheckSimilarImages = "Check similar images in category";
        public const string ChangeSimilarity = "Change similarity";
        /// <summary>
        /// Capital "S" here means an ordinal comparison with Screens.RemoveSimilarImage ("Remove
        /// similar image") fails; ChangeSimilarity against EventActions.ChangeSimilarity differs
        /// the same way.
        /// </summary>
        public const string RemoveSimilarImage = "Remove Similar image";
        #endregion
    }

    public static class EventActions
    {
        public const string General = "General";
        public const string ClickEllemexKnowHow = "Click Ellemex KnowHow";
        public const string ClickEllemexKnowHowPLUS = "Click Ellemex KnowHow PLUS";
        public const string EnableLiveGuide = "Enable Live Guide";
        public const string NDMIsStartedFromSuite = "NDM is started from Suite";
        public const string NDMIsStartedFromNMH = "NDM is started from NMH";
        public const string NDMStart = "NDM start";
        public const string StartExactDetection = "Start exact detection";
        /// <summary>
        /// File count, exact image count and exact folder count each come in three texts, with
        /// Normal between Reduced/Few and Large/Lots/Complex.
        /// </summary>
        public const string ReducedTotalFileNumber = "Reduced total file number";
        public const string NormalTotalFileNumber = "Normal total file number";
        public const string LargeTotalFileNumber = "Large total file number";
        public const string FewExactImagesFound = "Few exact images found";
        public const string NormalExactImagesFound = "Normal exact images found";
        public const string LotsOfExactImagesFound = "Lots of exact images found";
        public const string FewExactFoldersFound = "Few exact folders found";
        public const string NormalExactFoldersFound = "Normal exact folders found";
        public const string ComplexExactFoldersFound = "Complex exact folders found";
        public const string FoundZeroExactDuplicates = "Found 0 exact duplicates";
        public const string FinishDetection = "Finish exact detection";

        public const string ViewExactDetectionResult = "View exact detection result";
        public const string CheckDetailForDuplicateFolders = "Check Detail for duplicate folders";
        public const string CheckDuplicatesInDetail = "Check duplicates in detail";
        public const string CheckDetailForDuplicateImages = "Check Detail for duplicate images";
        public const string RemoveDuplicatesWithLotOfChanges = "Remove duplicates with lot of changes";
        public const string RemoveDuplicatesWithReducedChanges = "Remove duplicates with reduced changes";
        public const string RemoveDuplicatesWithoutChange = "Remove duplicates without change";
        public const string RemoveDuplicates = "Remove duplicates";
        public const string Statistics ="Statistics";

        public const string OpenOptions = "Open Options";
        public const string EnableShowMappedNetworkDrives = "Enable 'Show mapped network drives'";
        public const string EnableShowNetwork = "Enable 'Show network'";

        #region For similar detection integration
        public const string FinishSimilarDetection = "Finish similar detection";
        public const string ViewSimilarImages = "View Similar Images";
        /// <summary>
        /// A one-slot format string like Screens.SimilarCategoryView but with the argument last:
        /// string.Format(ViewCategory, "Motive") gives "View Motive".
        /// </summary>
        public const string ViewCategory = "View {0}";
        public const string ChangeSimilarity = "Change Similarity";
        /// <summary>
        /// ChangeSimilarity has two source-specific variants, from Options and from drop-down, next
        /// to the unqualified one.
        /// </summary>
        public const string ChangeSimilarityFromOptions = "Change Similarity from Options";
        public const string ChangeSimilarityFromDropDown = "Change Similarity from drop-down";
        public const string RemoveSimilarImages = "Remove similar images";
        public const string RemoveZeroSimilarImages = "Remove 0 similar images";
        #endregion
    }

    /// <summary>
    /// The top tracking level: None is 0 and so is what an unset field holds.
    /// </summary>
    public enum LevelOne
    {
        None,
        General,
        PhotoDuplicateManage
    }
}
