using System;
using NeGuide;

namespace SelleVan.Common
{
    /// <summary>
    /// class for EllemexGuide integration 
    /// NOTES:: Please pass correct values while sending from any page.. Make sure to throw valid errors if required.
    /// </summary>
    public class EllemexGuideHelper
    {
        /// <summary>
        /// Wraps the help guide library as a singleton. After DeleteEllemexGuideHelperResources all
        /// calls become no-ops or return defaults, and Instance does not recreate it.
        /// </summary>
        public delegate void LiveGuideUiCallback();
        /// <summary>
        /// These enums go to the guide as plain ints. Values after Empty follow declaration order,
        /// so inserting or reordering members changes the numbers sent for every later member.
        /// </summary>
        public enum Level1 : int
        {
            Empty = 0,
            General,
            Editing,
            Authoring,
            Burning,
            Exporting,
            Importing
        }
        public enum GeneralLevel2 : int
        {
            Empty = 0,
            ApplicationSetting,
            RecordFormatOption,
            EraseDisc,
            DiscInfo,
            FinalizeDisc,
            LaunchCoverDesigner,
            BurnDiscImage            
        }
        public enum ImportingLevel2 : int
        {
            Empty = 0,
            ImportfromAVCHD,
            ImportFile,
            CapturefromCameraorTV,
            ImportFromTemplate
        }
        public enum EditingLevel2 : int
        {
            Empty = 0,
            EditVerticalVideo,
            MakeExpressMovie,
            MakeAdvancedMovie,
            OpenEllemexVideoProject,
            OpenWindowsProject,
            MakeSlideShow,
            ImportnewFiles,
            ImportfromMediaBrowser,
            ApplyMovieTheme,
            ApplyEffect,
            InsertPiP,
            UsemusicfitTool,
            Usedetectiontools,
            Usekeyframes,
            UseRhythmSnap,
            RecordAudio,
            Takesnapshot,
            ApplyRBB
        }
        public enum GeneralContextScreen : int
        {
            Empty = 0,
            HOMEScreen,
            ApplicationSettingScreen,
            RecordFormatScreen,
            EraseDiscScreen,
            DiscInfoScreen,
            FinalizeDiscScreen,
        }
        public enum ImportingContextScreen : int
        {
            Empty = 0,
            CaptureVideoScreen,
        }
        public enum EditingContextScreen : int
        {
            Empty = 0,
            VerticalEditingScreen,
            ExpressEditingScreen,
            AdvancedEditingScreen,
            MovieOptionScreen,
            EllemexPiPDialog,
            MovieThemeDialog,
            ArrangingScreen,
        }

        /// <summary>
        /// Explicit error codes; Empty (0) means no error is known.
        /// </summary>
        public enum GeneralContextError : int
        {
            Empty = 0,
            ErrorWaitingDisc = 4097,
			ErrorBurnFailed = 4100,
			ErrorFileLoading = 4101,
            ErrorImportingFile = 4102
        }

        /// <summary>
        /// Starts at 1, so ScreenValue is 5 and ErrorValue is 6.
        /// </summary>
        public enum OperationLevelHelp : int
        {
            Level1 = 1,
            Level2,
            Level3,
            Level4,
            ScreenValue,
            ErrorValue,
            Level5,
            Level6,
            level1 = Level1,
            level2 = Level2,
            level3 = Level3,
            level4 = Level4,
            level5 = Level5,
            level6 = Level6
        }

        /// <summary>
        /// The guide's sections (first level of Select).
        /// </summary>
        public enum GuideSection : int
        {
            StartPage = 1
        }

        /// <summary>
        /// The start page's screen states (context screen of Select).
        /// </summary>
        public enum StartPageScreenGuideState : int
        {
            ViewStartPage = 1,
            ViewEditContinueWithProject
        }

        LiveGuide mLiveGuide;
        private static EllemexGuideHelper instance;
        /// <summary>
        /// Afterwards GetLiveGuideStatus returns false and GetLevelValue returns 0.
        /// </summary>
        public void DeleteEllemexGuideHelperResources()
        {
            if (mLiveGuide != null)
            {
                mLiveGuide = null;
            }
            if (mCallback != null)
            {
                mCallback = null;
            }
        }

        LiveGuide.UiCallback mCallback;
        LiveGuideUiCallback mLiveGuideUiCallback;
        private EllemexGuideHelper()
        {
            mLiveGuide = new LiveGuide();
            // The library always calls the internal method, which forwards to whatever
            // SetUICallback holds. The app callback can therefore be set or replaced later without
            // registering again with the library.
            mCallback = new LiveGuide.UiCallback(InternalLiveGuideUiCallback);
            mLiveGuide.SetUICallback(mCallback);
        }
        public static EllemexGuideHelper Instance
        {
            get
            {
                // Creation is not guarded by a lock.
                if (instance == null)
                {
                    instance = new EllemexGuideHelper();
                }
                return instance;
            }
        }

        void InternalLiveGuideUiCallback()
        {
            if (mLiveGuideUiCallback != null)
            {
                mLiveGuideUiCallback();
            }

        }

        /// <summary>
        /// Replaces any earlier callback; passing null stops forwarding.
        /// </summary>
        public void SetUICallback(LiveGuideUiCallback uiInactivate)
        {
            mLiveGuideUiCallback = uiInactivate;
        }

        /// <summary>
        /// Send current state of level1,2,3,4 , error & screens for EllemexGuide integration
        /// Empty Values are with 0 , so if you dont know the screen/error value, pass 0 or empty sting. Pass valid error/screen number
        /// (0) Empty will NOT be used for EllemexGuide API
        /// </summary>
        /// <param name="levelOne"></param> level1 is always General/Import/Edit/Author/Burn/Export etc.
        /// <param name="levelTwo"></param>  level2 is something like ApplicationSettings/Record Format/Erase disc/Import from AVCHD/Apply Effect etc.
        /// <param name="levelThree"></param> leve3 : NA
        /// <param name="levelFour"></param> level4 : NA
        /// <param name="contextScreen"></param> context Screen
        /// <param name="contextError"></param> context Error
        public void Select(int levelOne, int levelTwo, int levelThree, int levelFour, int contextScreen, int contextError, string screen="", string error="")       
        {
            // Unlike the other calls, exceptions from Select are not caught here and reach the
            // caller.
            if (mLiveGuide != null)
            {
                mLiveGuide.Select(levelOne, levelTwo, levelThree, levelFour, contextScreen, contextError, screen, error);
            }
        }

        /// <summary>
        /// Back selection. If User selects a particular option go back to the selection. 
        /// </summary>
        /// <param name="level"></param>
        public void SelectBack(OperationLevelHelp level,int value)
        {
            try
            {
                if (mLiveGuide != null)
                {
                    mLiveGuide.SelectBack(level, value);
                }
            }
            catch (Exception e)
            {
                NVTrace.ExceptionOutput(e);
            }
        }

        public void EnableEllemexGuide(string appName, string version, string language, uint handleVal)
        {
            try
            {
                // Fetched before the null check, so a failure here is also logged and swallowed.
                string ellemexGuideProductName = SelleVan.Common.LicenseHelper.GetProductName();
                if (mLiveGuide != null)
                {
                    mLiveGuide.EnableEllemexGuide(appName, version, language, handleVal, ellemexGuideProductName);
                }
            }
            catch (Exception e) 
            {
                NVTrace.ExceptionOutput(e);
            }
        }

        public bool GetLiveGuideStatus()
        {
            if (mLiveGuide != null)
            {
                return mLiveGuide.GetLiveGuideStatus();
            }
            return false;
        }

        public void InactiveEllemexGuide()
        {
            try
            {
                if (mLiveGuide != null)
                {
                    mLiveGuide.InactiveEllemexGuide();
                }
            }
            catch (Exception e)
            {
                NVTrace.ExceptionOutput(e);
            }
        }

        public int GetLevelValue(OperationLevelHelp level)
        {
            if (mLiveGuide != null)
            {
                return mLiveGuide.GetLevelValue(level);
            }
            return 0;
        }
    }
}
