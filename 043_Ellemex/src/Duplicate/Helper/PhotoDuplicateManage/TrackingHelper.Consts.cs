/*
 * Tracking categories for the photo duplicate pages, from the second level to the fourth, plus the
 * screens they occur on.
 */
namespace Ellemex.Duplicate.Helper.PhotoDuplicateManage
{
    public enum LevelTwo
    {
        None,
        CheckExactOrSimilarDuplicate,
        CheckStatistics,
        CheckRemovedStatus
    }

    public enum LevelThree
    {
        None,
        MarkNewStatus,
        /// <summary>
        /// Explicit values pin these numbers: MarkNewStatus is implicitly 1, no member has 2 or 7,
        /// and casting 7 to LevelThree gives an unnamed value.
        /// </summary>
        RemoveExactDuplicate = 3,        
        ChageCategoryView = 4,
        ChangeSimilary = 5,
        ChangeDate = 6,

        CheckRemovedDuplicateImages=8,
        CheckRemainingExactDuplicateImages =9,
        CheckRemovedSimilarImages=10,
        CheckKeptSimilarImages=11,
        DetailStatistics=12,


        Restore = 13,
        DeletePermanently = 14
    }

    public enum LevelFour
    {
        None,
        Keep,
        Remove,
        CategoryName
    }

    public enum ContextScreen
    {
        None,
        ViewAndCheckResultsScreen,
        DetailView,
        RemovedImagesScreen,
        RemovedDuplicateScreen
    }
}
