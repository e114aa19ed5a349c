/*
 * Gives the app one shared LiveGuide instance and defines the numeric codes passed to it. Callers
 * describe where the user is as up to four operation levels plus a context screen and an error.
 * These are built from Level1 and the per-area Level2, Level3 and ContextScreen enums.
 * SendEllemexGuideTracking reads such values from an IEllemexGuideTracking and forwards them to
 * Select. The constructor registers one internal callback with LiveGuide, which forwards to
 * whatever delegate SetUICallback last stored. Select, SelectBack, EnableEllemexGuide and
 * InactiveEllemexGuide catch and log every exception; GetLiveGuideStatus and GetLevelValue let
 * exceptions reach the caller.
 */
using System;
using BackItUp.Infrastructure.Interface;
using BackItUp.NLogger;
using Newtonsoft.Json;
using NeGuide;
using System.Xml.Serialization;

namespace BackItUp.Infrastructure.EllemexAPIWrapper
{
    public class EllemexGuideHelper
    {
        private LiveGuide mLiveGuide;
        /// <summary>
        /// Equals the Empty member (0) of every Level2, Level3 and ContextScreen enum, for a level
        /// that has no value.
        /// </summary>
        public const int EmptyCode = 0;

        /// <summary>
        /// Top-level area code, starting at 1 with no Empty member, unlike the enums below.
        /// </summary>
        public enum Level1
        {
            General = 1,
            Backup = 2,
            Restore = 3,
            Sync = 4
        };

        public enum GeneralLevel2
        {
            Empty = 0,
            Options = 1,
            EraseDisc = 2,
            DiscInfo = 3
        };

        public enum GeneralContextScreen
        {
            Empty = 0,
            OptionsScreen = 1,
            EraseDiscScreen = 2,
            DiscInfoScreen = 3
        };

        /// <summary>
        /// Select takes ints, so these values are cast and sent as numbers. The same name can
        /// differ by area: RunJob is 5 here, 4 in RestoreLevel2 and 2 in SyncLevel2.
        /// </summary>
        public enum BackupLevel2
        {
            Empty = 0,
            LocalSnapshot = 1,
            LocalCopy = 2,
            OnlineCopy = 3,
            SwitchJobs = 4,
            RunJob = 5,
            CreateOrEditJob = 6,
            DeleteJob = 7,
            CancelJobRunning = 8,
            MobileBackup = 9,
            Sync = 10
        }

        public enum BackupLevel3
        {
            Empty = 0,
            AutomaticallySelectBackupSource = 1,
            CustomizeSelectBackupSource = 2,
            BackupTarget = 3,
            BackupSchedule = 4,
            BackupCompressionAndEncryptionOption = 5,
            BackupEncryptionOption = 6,
            OpenMobileBackup = 7,
            MoveMobileBackup = 8
        }

        public enum BackupContextScreen
        {
            Empty = 0,
            HomeScreen = 1,
            SelectBackupTaskScreen = 2,
            AutomaticllySourceSelectionScreen = 3,
            CustomizeSourceSelectionScreen = 4,
            SelectBackupTargetScreen = 5,
            BackupTargetScheduleScreen = 6,
            SelectBackupOptionsScreen = 7,
            MobileBackupScreen = 8,
            AddOnlineStorageScreen = 9,
            OnlineStorageLoginScreen = 10,
            OnlineStorageLogoutScreen = 11
        }

        public enum RestoreLevel2
        {
            Empty = 0,
            BrowseToLoadBackupFiles = 1,
            SelectWhatToRestore = 2,
            SelectRestoreOptions = 3,
            RunJob = 4,
            CancelJobRunning = 5
        }

        public enum RestoreLevel3
        {
            Empty = 0,
            RestoreLocalSnapshot = 1,
            RestoreLocalCopy = 2,
            RestoreOnlineCopy = 3,
            SelectRestorePath = 4,
            SelectConflictHandling = 5
        }

        public enum RestoreContextScreen
        {
            Empty = 0,
            SelectWhatToRestoreScreen = 1,
            SelectRestoreOptionsScreen = 2
        }

        public enum SyncLevel2
        {
            Empty = 0,
            SyncJob = 1,
            RunJob = 2,
            CancelJobRunning = 3
        }

        public enum SyncLevel3
        {
            Empty = 0,
            SelectSyncJobType = 1,
            SelectSyncJobFolders = 2,
            SelectSyncJobSchedule = 3
        }

        public enum SyncContextScreen
        {
            Empty = 0,
            SelectSyncFoldersScreen = 1,
            SelectSyncOptionsScreen = 2
        }

        public delegate void LiveGuideUiCallback();


        /// <summary>
        /// Drops the LiveGuide and the callback but leaves the static instance in place, so later
        /// calls reach a null mLiveGuide. The try-wrapped methods then log a
        /// NullReferenceException, while GetLiveGuideStatus and GetLevelValue throw it.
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
           

        /// <summary>
        /// Created on first access to Instance and kept afterwards.
        /// DeleteEllemexGuideHelperResources does not clear it.
        /// </summary>
        static EllemexGuideHelper instance = null;
        /// <summary>
        /// Kept as a field, so this object holds a reference to the delegate registered with
        /// LiveGuide for as long as the field is set.
        /// </summary>
        NeGuide.LiveGuide.UiCallback mCallback = null;

        /// <summary>
        /// Private, so instances come only from Instance. The internal callback is registered once;
        /// later SetUICallback calls only change the target it forwards to and don't touch
        /// LiveGuide.
        /// </summary>
        EllemexGuideHelper()
        {
            mLiveGuide = new LiveGuide();
            mCallback = new LiveGuide.UiCallback(InternalLiveGuideUiCallback);
            mLiveGuide.SetUICallback(mCallback);
        }

        public static EllemexGuideHelper Instance
        {
            get
            {
                if (instance == null)
                    instance = new EllemexGuideHelper();
                return instance;
            }
        }

        private LiveGuideUiCallback mLiveGuideUiCallback = null;

        /// <summary>
        /// Does nothing until SetUICallback has stored a delegate. Passing null there turns
        /// forwarding off again.
        /// </summary>
        private void InternalLiveGuideUiCallback()
        {
            if (mLiveGuideUiCallback != null)
            {
                mLiveGuideUiCallback();
            }           
        }

        public void SetUICallback(LiveGuideUiCallback uiInactivate)
        {
            mLiveGuideUiCallback = uiInactivate;
        }

        /// <summary>
        /// Arguments go through unchanged in LiveGuide's order. For example, Backup,
        /// CreateOrEditJob, BackupSchedule, EmptyCode, BackupTargetScheduleScreen and EmptyCode
        /// arrive as 2, 6, 4, 0, 6, 0.
        /// </summary>
        public void Select(int levelOne, int levelTwo, int levelThree, int levelFour, int contextScreen, int contextError, string screen = "", string error = "")
        {
            try
            {
                mLiveGuide.Select(levelOne, levelTwo, levelThree, levelFour, contextScreen, contextError, screen, error);
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug(ex);
            }
        }

        public void SelectBack(OperationLevelHelp level, int value)
        {
            try
            {
                mLiveGuide.SelectBack(level, value);
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug(ex);
            }
        }

        public void EnableEllemexGuide(string appName, string version, string language, uint handleVal, string productType)
        {
            try
            {
                mLiveGuide.EnableEllemexGuide(appName, version, language, handleVal, productType);
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug(ex);
            }

        }

        public bool GetLiveGuideStatus()
        {
            return mLiveGuide.GetLiveGuideStatus();
        }

        public void InactiveEllemexGuide()
        {
            try
            {
                mLiveGuide.InactiveEllemexGuide();
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug(ex);
            }
        }


        /// <summary>
        /// Chooses which stored value the level argument of SelectBack and GetLevelValue addresses:
        /// Level1 to Level4 are 1 to 4, ScreenValue is 5 and ErrorValue is 6.
        /// </summary>
        public enum OperationLevelHelp { Level1 = 1, Level2, Level3, Level4, ScreenValue, ErrorValue }
        public int GetLevelValue(OperationLevelHelp level)
        {
            return mLiveGuide.GetLevelValue(level);
        }

        /// <summary>
        /// A null tracking object is ignored. Otherwise its eight values are logged and passed in
        /// the same order to Instance.Select, which creates the singleton if needed.
        /// </summary>
        public static void SendEllemexGuideTracking(IEllemexGuideTracking iEllemexGuideTracking)
        {
            if (iEllemexGuideTracking == null)
                return;

            LogHelper.UILogger.DebugFormat("SendEllemexGuideTracking, level1:{0}, level2:{1}, level3{2}, level4{3}, contextscreen:{4}, contexterror:{5}, extramessage:{6}, errormessage{7}",
                                           iEllemexGuideTracking.ContextOperationLevelOne,
                                           iEllemexGuideTracking.ContextOperationLevelTwo,
                                           iEllemexGuideTracking.ContextOperationLevelThree,
                                           iEllemexGuideTracking.ContextOperationLevelFour,
                                           iEllemexGuideTracking.ContextScreen,
                                           iEllemexGuideTracking.ContextError,
                                           iEllemexGuideTracking.ExtraMessage,
                                           iEllemexGuideTracking.ErrorMessage);

            Instance.Select(iEllemexGuideTracking.ContextOperationLevelOne,
                                    iEllemexGuideTracking.ContextOperationLevelTwo,
                                    iEllemexGuideTracking.ContextOperationLevelThree,
                                    iEllemexGuideTracking.ContextOperationLevelFour,
                                    iEllemexGuideTracking.ContextScreen,
                                    iEllemexGuideTracking.ContextError,
                                    iEllemexGuideTracking.ExtraMessage,
                                    iEllemexGuideTracking.ErrorMessage);
        }
    }
}
