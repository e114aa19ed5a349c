// Stand-in for the native LiveGuide's step levels and function ids: the levels under the names of
// the program's playback and editing pages, and the ids of the guide steps it selects. The ids are
// this stand-in's own numbering; each level's ids differ from the plain numbers the callers write.
namespace NeGuide
{
    public abstract class GuideIds
    {
        public enum OperationLevel
        {
            OneLevelDown = 1,
            TwoLevelsDown = 2,
            ThreeLevelsDown = 3,
            FourLevelsDown = 4,
            FiveLevelsDown = 5,
            OperationLevel1 = OneLevelDown,
            OperationLevel2 = TwoLevelsDown,
            OperationLevel3 = ThreeLevelsDown,
            PAGE = OneLevelDown,
            AREA = TwoLevelsDown,
            SUBPAGE = ThreeLevelsDown,
            MENU_TAB = FourLevelsDown
        }

        // Level one: the main operation.
        public const int MainOperationPlay = 4;
        public const int MainOperationAudio = 5;

        // Level two: what is played.
        public const int PlaybackVideoDVDFunction = 1;
        public const int PlaybackVideoMovieFunction = 2;
        public const int PlaybackAudioCD = 3;
        public const int PlaybackAudioFileFunction = 4;

        // Level three: the editing step.
        public const int PlaybackEditNoFunctionId = 0;
        public const int PlaybackEditSplitFunctionId = 14;
        public const int PlaybackEditRevertTitleFunctionId = 16;
        public const int PlaybackEditRevertVideoTitleFunctionId = 17;

        // Level five: the screen.
        public const int FiveEditingStopFunctionId = 3;
    }
}
