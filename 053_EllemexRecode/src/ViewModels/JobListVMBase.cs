/*
 * Holds the settings shared by one list of recode jobs (device, profile, target folder, quality,
 * split and fit-to-target size, HWA mode) and pushes them onto every active job view model.
 * Imports run through a threaded path scanner whose results are queued back on the dispatcher and
 * handed to the subclass's ImportItems; ImportViewModel then initializes the list from the first
 * job and applies the list settings to each later job. The State property gates propagation:
 * CustomUpdateJobViewModels only reaches jobs once State is Initialized and a profile is selected.
 * Selecting a device or profile rewrites CurrentBaseProfileInfo in place, re-derives the HWA mode
 * for 4K and interlaced H265 sub-profiles, and raises notifications for the many dependent bound
 * properties. Batched changes are wrapped in NestedUpdater blocks, and the UpdateReferenceCounter
 * setter runs OnProfileReset whenever the counter is set to zero.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shell;
using System.Collections.ObjectModel;

using Ellemex.Recode.JobManager;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Helper;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.Helper.SubOptions;
using Ellemex.Recode.Dialogs;
using Ellemex.License;
using Ellemex.Recode.Resources;
using Ellemex.Recode.Helper.JobProcessing;
using System.Windows.Threading;
using NeGuide;

namespace Ellemex.Recode.ViewModels
{
    /// <summary>
    /// Abstract base for job list view models. Subclasses supply TotalEstimatedOutputSize,
    /// ImportItems, StartImport and CreateEditProfileDialog. Through IDataErrorInfo the class
    /// reports an error for CurrentTargetPath only.
    /// </summary>
    public abstract class JobListVMBase: MainVMBase, Ellemex.Recode.Helper.INestedUpdate, System.ComponentModel.IDataErrorInfo
    {
        #region public statics
        /// <summary>
        /// A profile counts as 4K when its own GUID or its ParentGUID is in this list. Every 4K
        /// check in the class then limits hardware acceleration to presenters flagged IsSupport4K.
        /// </summary>
        public static readonly string[] mArr4KProfileGuids = 
        {
            "F963C1B0-0158-4E71-BC58-E5CF01FF78E0",     // 4K H264 MP4
            "C7682E80-EC66-44EC-8F91-147D5C5FEB36",     // 4K H264 MKV
            "4C11FC4E-8AD4-484B-8CCD-10F5CD39B26C"      // 4K H264 MKV (V5.2)
        };

        /// <summary>
        /// Read only by IsHEVCProfile, which matches a profile's own GUID or its parent GUID in the
        /// same way as the 4K list.
        /// </summary>
        public static readonly string[] mArrHEVCProfileGuids = 
        {
            "B0000016-E965-440D-9C3E-E04704629F99",     // 8K HEVC MP4
            "B0000014-E965-440D-9C3E-E04704629F99",     // 4K HEVC MP4
            "B0000015-E965-440D-9C3E-E04704629F99"      // 4K HEVC MKV
        };

        /// <summary>
        /// Read by IsHEVC8KTVProfile, which compares only the profile's own GUID and never a parent
        /// GUID.
        /// </summary>
        public static readonly string[] mArrHEVC8KTVProfileGuids = 
        {
            "9A5D11AF-F3AD-46C8-B49C-74114FAF6F48",     // 8K HEVC Format for GameScreen TV, MP4
            "9A5D11AF-F3AD-46C8-B49C-74114FAF6F52"      // 8K HEVC Format for GameScreen TV, MKV
        };

        /// <summary>
        /// Linear scan with case-insensitive comparison under the current culture. It returns true
        /// as soon as either argument matches an entry. A null guid or parentGuid simply fails
        /// string.Equals and does not throw.
        /// </summary>
        public static bool Is4KProfile(string guid, string parentGuid)
        {
            foreach (string tmpGUID in JobListVMBase.mArr4KProfileGuids)
            {
                if (tmpGUID.Equals(guid, StringComparison.CurrentCultureIgnoreCase)
                    || tmpGUID.Equals(parentGuid, StringComparison.CurrentCultureIgnoreCase)) return true;
            }
            return false;
        }

        /// <summary>
        /// Same scan as Is4KProfile, run against the HEVC list. The first match on either the
        /// profile GUID or the parent GUID returns true.
        /// </summary>
        public static bool IsHEVCProfile(string guid, string parentGuid)
        {
            foreach (string tmpGUID in JobListVMBase.mArrHEVCProfileGuids)
            {
                if (tmpGUID.Equals(guid, StringComparison.CurrentCultureIgnoreCase)
                    || tmpGUID.Equals(parentGuid, StringComparison.CurrentCultureIgnoreCase)) return true;
            }
            return false;
        }

        /// <summary>
        /// Check if this profile is one of the HEVC 8K TV profiles.
        /// </summary>
        public static bool IsHEVC8KTVProfile(string guid)
        {
            // There is no parent GUID parameter, so a profile whose parent is listed but whose own
            // GUID is not returns false here.
            foreach (string tmpGUID in JobListVMBase.mArrHEVC8KTVProfileGuids)
            {
                if (tmpGUID.Equals(guid, StringComparison.CurrentCultureIgnoreCase))
                    return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// ResetProfiles compares the chosen presenter's GUID with GUID_MPEG4. When the
        /// Recode_Mp4_Max_Bitrate_5Mbps limitation is not granted, it switches the selection to the
        /// presenter found under GUID_MPEG2.
        /// </summary>
        private const string GUID_MPEG4 = "EA102BFF-9CA7-4734-BCA9-AB2E4806674F";
        private const string GUID_MPEG2 = "C297E394-CBE5-421E-94F9-532DE3E391E5";

        /// <summary>
        /// JobManager and MediaType must be assigned before the device list is built, because
        /// CreateDeviceListForMediaType receives both. Every later member that iterates AllDevices
        /// depends on this list existing.
        /// </summary>
        public JobListVMBase(MediaSourceType mediaType, string viewModeName)
        {
            MediaType = mediaType;
            JobManager = JobStack.JobManager;
            _viewModeName = viewModeName;

            AllDevices = RecodeDeviceSelector.CreateDeviceListForMediaType(MediaType, JobManager);
            ReportPropertyChanged("AllDevices");
        }

        /// <summary>
        /// Implemented by each subclass. The base class never reads it.
        /// </summary>
        public abstract long TotalEstimatedOutputSize { get; }

        /// <summary>
        /// The setter expects a fraction. It stores value times 100 for the bound progress display,
        /// while the Windows taskbar receives the raw fraction. Example: a value of 0.25 stores 25
        /// and sets the taskbar progress to 0.25.
        /// </summary>
        public double ImportProgress
        {
            get
            {
                return _importProgress;
            }
            set
            {
                // Both the field write and the property-change notification go through
                // DispatcherHelper.InvokeAccessAction with this view model's Dispatcher.
                DispatcherHelper.InvokeAccessAction(Dispatcher, (System.Action)(() =>
                {
                    _importProgress = value * 100;

                    // The taskbar update is queued with BeginInvoke. It checks IsImporting when it
                    // runs, not when the value was set, so progress that arrives after an import
                    // ends does not reach the taskbar.
                    Dispatcher.BeginInvoke((System.Action)(() =>
                    {
                        if (IsImporting)
                        {
                            // Only a None state is promoted to Normal, so any other taskbar
                            // progress state that is already set is left alone.
                            if (Singleton<Taskbar>.Instance.ProgressState == System.Windows.Shell.TaskbarItemProgressState.None)
                            {
                                Singleton<Taskbar>.Instance.ProgressState = System.Windows.Shell.TaskbarItemProgressState.Normal;
                            }
                            Singleton<Taskbar>.Instance.Progress = value;
                            // Reaching 1.0 or more clears the taskbar progress indicator, even
                            // though IsImporting may still be true at that point.
                            if (value >= 1.0)
                            {
                                Singleton<Taskbar>.Instance.ProgressState = System.Windows.Shell.TaskbarItemProgressState.None;
                            }
                        }
                    }));


                    ReportPropertyChanged("ImportProgress");
                }));


            }
        }

        /// <summary>
        /// The setter updates the backing field and raises the notification through the same
        /// dispatcher helper as ImportProgress.
        /// </summary>
        public string ImportFilesText
        {
            get
            {
                return _importFilesText;
            }
            set
            {
                DispatcherHelper.InvokeAccessAction(Dispatcher, (System.Action)(() =>
                {
                    _importFilesText = value;
                    ReportPropertyChanged("ImportFilesText");
                }));
            }
        }


        /// <summary>
        /// The base list never enables export. Subclasses override this to turn it on.
        /// </summary>
        public virtual bool IsExportToNVEnabled
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// With zero jobs or one job nothing is advertised. With two or more, this is true whenever
        /// the Recode_Multiple_Jobs limitation state is anything other than Allowed.
        /// </summary>
        public virtual bool IsAddingJobsAdvertised
        {
            get
            {
                if (JobStack.Items.Count <= 1)
                {
                    return false;
                }
                // check the state of Multiple Jobs limitation
                return LicenseHelper.CheckLimitationState(LicenseLimitationId.Recode_Multiple_Jobs) != RecodeLimitationState.Allowed;
            }
        }

        /// <summary>
        /// Nothing happens unless the value actually changes. Ending an import clears the taskbar
        /// progress and the mouse cursor override. IsStartJobsButtonEnabled is re-raised because it
        /// reads IsImporting.
        /// </summary>
        public virtual bool IsImporting
        {
            get
            {
                return _isImporting;
            }
            set
            {
                DispatcherHelper.InvokeAccessAction(Dispatcher, (System.Action)(() =>
                {
                    if (_isImporting != value)
                    {

                        // This cleanup runs only on the transition to false. Starting an import
                        // leaves the cursor and taskbar untouched.
                        if (!value)
                        {
                            Singleton<Taskbar>.Instance.ProgressState = System.Windows.Shell.TaskbarItemProgressState.None;
                            Mouse.OverrideCursor = null;
                        }

                        _isImporting = value;
                        ReportPropertyChanged("IsImporting");
                        ReportPropertyChanged("IsStartJobsButtonEnabled");
                    }
                }));
            }
        }



        /// <summary>
        /// Covers the same device and profile checks as StartJob. It also requires that no import
        /// is running and that the profile is allowed by the license. Unlike StartJob, it does not
        /// look at the target path.
        /// </summary>
        public bool IsStartJobsButtonEnabled
        {
            get
            {
                return JobStack.ActiveJobs.Items.Any()
                    && !IsImporting
                    && CurrentDevice != null
                    && !string.IsNullOrEmpty(CurrentDevice.GUID)
                    && CurrentProfile != null
                    && CurrentProfile.ProfileInfo.IsAvailable
                    && CurrentProfile.AllowedByLicense;
            }
        }

        /// <summary>
        /// The backing field is created once at construction and is never reassigned in this class.
        /// Profile changes reach it through CopyFrom and direct attribute writes.
        /// </summary>
        public RecodeBaseProfile CurrentBaseProfileInfo => _currentBaseProfileInfo;

        /// <summary>
        /// The getter falls back lazily to the configured output path whenever the field is null or
        /// empty. The fallback always carries a trailing slash.
        /// </summary>
        public virtual string CurrentTargetPath
        {
            get
            {
                if (String.IsNullOrEmpty(_currentTargetPath))
                {
                    _currentTargetPath = DefaultPaths.AddTrailingSlash(Locator.Options.Pathes.OutputPath);
                }
                return _currentTargetPath;
            }
            set
            {
                // A null or empty value is stored without validation. The next getter call then
                // refills it from the configured output path.
                _currentTargetPath = value; 

                if (!string.IsNullOrEmpty(_currentTargetPath))
                {
                    _currentTargetPath = DefaultPaths.AddTrailingSlash(_currentTargetPath);

                    // An invalid path is replaced by the configured default and an error box is
                    // shown. A valid path is written back to Options as the new default output
                    // folder, so later lists start from it.
                    if (!DefaultPaths.PreCheckPathValid(_currentTargetPath))
                    {
                        // new default path.
                        _currentTargetPath = DefaultPaths.AddTrailingSlash(Locator.Options.Pathes.OutputPath);
                        // show error message
                        RecodeMessageBox.ShowLocalized("idsDlgMessageTargetPatIsInvalid", "idsDlgCaptionError");
                    }
                    else
                    {
                        // save new default path.
                        Locator.Options.Pathes.OutputPath = _currentTargetPath;
                    }
                }

                ReportPropertyChanged("CurrentTargetPath");

                // While an existing job is being loaded, the target path is not pushed onto jobs.
                // CustomUpdateJobViewModels also requires Initialized, so in practice jobs receive
                // the folder only after initialization has finished.
                if (State != JobListState.LoadingExistingJob)
                {
                    CustomUpdateJobViewModels((item) =>
                    {
                        item.CurrentTargetPath = _currentTargetPath;
                    });
                }
            }
        }

        /// <summary>
        /// Holds the insert index from the most recent ImportMedia call until that scan's finish
        /// handler reads it. The default of -1 is the same value the parameterless overloads pass.
        /// </summary>
        private int _importInsertIndex = -1;

        /// <summary>
        /// The license limitation is consumed before any scanning starts. If it is refused, the
        /// method returns without scanning, and neither ImportItems nor IsImporting is touched.
        /// </summary>
        protected void ImportMedia(string[] sourcePaths, Ellemex.License.LicenseLimitationId limitationToCheck, Ellemex.Recode.CommonContracts.MediaSourceType mediaTypesToSearch, int insertIndex = -1)
        {
            if (!LicenseHelper.ConsumeLicenseLimitation(limitationToCheck))
            {
                return;
            }
            _importInsertIndex = insertIndex;
            var importScanner = new ThreadedPathScanner();
            // The handler is attached before Scan starts, so a scan that finishes quickly cannot
            // be missed. The handler detaches itself when it runs.
            importScanner.OnFinish += OnImportScanFinished;
            importScanner.Scan(mediaTypesToSearch, sourcePaths, this.Dispatcher, AddingStrategy.Replace);
        }

        /// <summary>
        /// Detaches from the scanner that raised the event so the handler runs once per scan. A
        /// scan that finds no paths ends here, and ImportItems is never called.
        /// </summary>
        private void OnImportScanFinished(object sender, PathScanFinishedArgs e)
        {
            var importScanner = sender as ThreadedPathScanner;
            if (importScanner != null)
            {
                importScanner.OnFinish -= OnImportScanFinished;
            }

            if (e.FoundPaths.Length > 0)
            {
                // ImportItems is queued on this view model's dispatcher together with the insert
                // index stored by ImportMedia.
                this.Dispatcher.BeginInvoke(new Action(delegate()
                    {
                        ImportItems(e, _importInsertIndex);
                    }));
            }
        }

        /// <summary>
        /// The abstract overload that receives the insert position. The overload below forwards -1.
        /// </summary>
        public abstract void ImportItems(PathScanFinishedArgs e, int insertIndex);
        public void ImportItems(PathScanFinishedArgs e)
        {
            ImportItems(e, -1);
        }

        /// <summary>
        /// The abstract entry point for importing a set of paths. The overload below forwards -1 as
        /// the insert index.
        /// </summary>
        public abstract void StartImport(string[] paths, int insertIndex);
        public void StartImport(string[] paths)
        {
            StartImport(paths, -1);
        }

        /// <summary>
        /// Only the first job of the container is imported, and it is cast to MediaContentJobVM.
        /// </summary>
        public virtual void ImportContainer(IRunnableJobContainer jobContainer)
        {
            ImportViewModel((MediaContentJobVM)jobContainer.Jobs.FirstOrDefault());
        }

        /// <summary>
        /// A job with no media source yet marks the list as importing. A job with an empty
        /// UniqueMediaID is treated as new; any other job is treated as an existing one being
        /// loaded for editing.
        /// </summary>
        public virtual void ImportViewModel(MediaContentJobVM jobViewModel)
        {
            if (jobViewModel.MediaSource == null)
            {
                IsImporting = true;
            }

            bool newJob = string.IsNullOrEmpty(jobViewModel.Job.UniqueMediaID);

            // The first import after construction or Uninitialize takes the list settings from
            // this job. State is ImportingNewJob or LoadingExistingJob only for the duration of
            // Initialize, then becomes Initialized. Later imports skip this block and only receive
            // the list settings.
            if (State != JobListState.Initialized)
            {
                State = newJob ? JobListState.ImportingNewJob : JobListState.LoadingExistingJob;               
                Initialize(jobViewModel, newJob);
                State = JobListState.Initialized;
            }

            // A forced update runs inside a NestedUpdater on the job and also applies the overall
            // quality. The quality call after it repeats that step so the same value is applied
            // again before the bound properties are re-raised.
            UpdateJobViewModel(jobViewModel, true);

            UpdateJobViewModelQuality(jobViewModel, _overallVideoQuality);
            ReportPropertyChanged("CurrentQuality");
            ReportPropertyChanged("IsFitToTarget");
            ReportPropertyChanged("IsTargetGroupVisible");
            ReportPropertyChanged("OverallVideoQuality");
        }

        /// <summary>
        /// Copies the job's base profile into the list's own instance and looks up the matching
        /// master profile.
        /// </summary>
        protected virtual void Initialize(MediaContentJobVM jobViewModel, bool isNewJob)
        {
            CurrentBaseProfileInfo.CopyFrom(jobViewModel.CurrentBaseProfileInfo, true);

            CurrentMasterProfileInfo = RecodeJobManager.GetMasterProfile(jobViewModel.CurrentBaseProfileInfo);

            // Zero means no overall quality has been set since the last Uninitialize, so the job's
            // own quality is adopted. Any other value overrides the job's quality. Example: a list
            // already at 0.7 keeps 0.7 even if the imported job carries 0.4.
            if (_overallVideoQuality != 0)
            {
                CurrentBaseProfileInfo.VideoQuality = _overallVideoQuality;
            }
            else
            {
                _overallVideoQuality = CurrentBaseProfileInfo.VideoQuality;
                ReportPropertyChanged("OverallVideoQuality");
            }

            // A new job gets the default device for its media type and the configured output
            // folder. An edited job gets the device with the same GUID and the folder that
            // contains its current target file.
            if (isNewJob)
            {
                CurrentDevice = AllDevices.Where(i => i.RecodeDevice.GUID == RecodeDeviceSelector.GetDefaultDevice(JobManager, jobViewModel.Job.MediaType).GUID).FirstOrDefault();
                CurrentTargetPath = DefaultPaths.AddTrailingSlash(Locator.Options.Pathes.OutputPath);
            }
            else   // Edit Project
            {                
                CurrentDevice = AllDevices.Where(i => i.RecodeDevice.GUID == jobViewModel.CurrentDevice.GUID).FirstOrDefault();
                CurrentTargetPath = DefaultPaths.AddTrailingSlash(Path.GetDirectoryName(jobViewModel.CurrentTargetPath));

                // A profile being edited is forced to available. As a result, ResetProfiles below
                // adds no "Unavailable" placeholder for it.
                if(!CurrentBaseProfileInfo.IsAvailable)
                {
                    CurrentBaseProfileInfo.IsAvailable = true;
                }
            }

            UpdateHWAProperties();
            // ResetProfiles looks for the job's profile GUID first, which it has just copied in,
            // so the job's own profile is reselected when the device still offers it. In
            // LoadingExistingJob state the CurrentProfile setter does not copy the presenter's
            // settings, so the job's edited settings survive.
            ResetProfiles();

            // Every output size type except FitToTarget is normalized to Manual. The same
            // normalization appears after SelectTargetDevice and SelectTargetProfile.
            if ((int)CurrentBaseProfileInfo.OutputSizeTypeID.ID != (int)OutputSizeTypes.FitToTarget)
            {
                CurrentBaseProfileInfo.OutputSizeTypeID.ID = OutputSizeTypes.Manual;
            }

            // State is not yet Initialized at this point, so CustomUpdateJobViewModels skips every
            // job. ImportViewModel applies the settings to the imported job right after Initialize
            // returns.
            UpdateJobViewModels(false);            
        }

        /// <summary>
        /// Returns the list to its pre-import state so the next ImportViewModel runs Initialize
        /// again. The Device field is cleared directly, which skips the CurrentDevice setter and
        /// its IsSelected and options bookkeeping. The overall quality of 0 makes the next
        /// Initialize adopt the job's quality.
        /// </summary>
        protected virtual void Uninitialize()
        {
            State = JobListState.Uninitialized;
            Device = null;
            OverlayIsActive = false;
            _currentProfile = null;
            _overallVideoQuality = 0;
        }

        /// <summary>
        /// Delegates to the job. CloseOverlay closes the overlay only when this returns true.
        /// </summary>
        public bool ConfirmSelection(MediaContentJobVM item)
        {
            return item.IsSelectionOK();
        }

        /// <summary>
        /// With forceStateUpdate false, each job only receives device, target path, base profile
        /// and quality flags. With true, each job is wrapped in a NestedUpdater and also gets the
        /// overall quality.
        /// </summary>
        public void UpdateJobViewModels(bool forceStateUpdate)
        {
            CustomUpdateJobViewModels((item) =>
            {
                UpdateJobViewModel(item, forceStateUpdate);
            });
        }

        /// <summary>
        /// Does nothing before initialization or while no profile is selected. Because
        /// CurrentProfile returns null whenever CurrentDevice is null, a passing check also
        /// guarantees a selected device, which SetJobViewModelProperties needs.
        /// </summary>
        protected void CustomUpdateJobViewModels(System.Action<MediaContentJobVM> method)
        {
            if (State == JobListState.Initialized && CurrentProfile != null)
            {
                foreach (MediaContentJobVM item in JobStack.ActiveJobs.Items)
                {
                    method.Invoke(item);
                }
            }
        }

        /// <summary>
        /// Keeps each job's file name but moves it into the list folder. Example: a list folder of
        /// D:\Out\ and a job path of C:\Old\clip.mp4 give D:\Out\clip.mp4.
        /// </summary>
        protected virtual void SetJobViewModelProperties(MediaContentJobVM jobViewModel)
        {
            jobViewModel.CurrentDevice = CurrentDevice.RecodeDevice;
            jobViewModel.CurrentTargetPath = Path.Combine(CurrentTargetPath, Path.GetFileName(jobViewModel.CurrentTargetPath));
            jobViewModel.CurrentBaseProfileInfo = CurrentBaseProfileInfo;
            // Jobs with their own custom video quality keep their own Manual and FitToTarget
            // flags. Device, path and profile are still overwritten.
            if (!jobViewModel.HasCustomVideoQuality)
            {
                jobViewModel.IsManualSetQuality = IsManualSetQuality;
                jobViewModel.IsFitToTarget = IsFitToTarget;
            }
        }

        /// <summary>
        /// The forced path groups both updates inside one NestedUpdater on the job. The other path
        /// changes properties directly and leaves quality alone.
        /// </summary>
        protected void UpdateJobViewModel(MediaContentJobVM jobViewModel, bool forceStateUpdate)
        {
            if (forceStateUpdate)
            {
                using (new NestedUpdater(jobViewModel))
                {
                    SetJobViewModelProperties(jobViewModel);
                    UpdateJobViewModelQuality(jobViewModel, _overallVideoQuality);
                }
            }
            else
            {
                SetJobViewModelProperties(jobViewModel);
            }
        }

        /// <summary>
        /// Notification fires only on an actual change. The value controls whether Initialize runs,
        /// whether CustomUpdateJobViewModels reaches jobs, and whether the CurrentProfile setter
        /// copies profile settings.
        /// </summary>
        public JobListState State
        {
            get
            {
                return _state;
            }
            set
            {
                if (_state != value)
                {
                    _state = value;
                    ReportPropertyChanged("State");
                }
            }
        }

        /// <summary>
        /// Delegates the cancel decision to the job itself.
        /// </summary>
        public bool ConfirmCancel(MediaContentJobVM item)
        {
            return item.IsCancelOK();
        }

        /// <summary>
        /// The base version only validates and starts nothing. True means the job list is
        /// non-empty, a device and an available profile are selected, the target path is set, and
        /// the incompatible-settings warning was accepted or suppressed. StartCommand discards the
        /// result, so overrides act on it.
        /// </summary>
        public virtual bool StartJob()
        {
            // Prevent starting of empty job lists.
            if (!JobStack.ActiveJobs.Items.Any()) return false;


            // Check importing job properties.
            if (CurrentDevice == null
                || String.IsNullOrEmpty(CurrentDevice.GUID)
                || CurrentProfile == null
                || !CurrentProfile.ProfileInfo.IsAvailable
                || String.IsNullOrEmpty(this.CurrentTargetPath)
                )
            {
                // One localized message box covers every missing field. No field is singled out.
                RecodeMessageBox.ShowLocalized("idsDlgMessageNotAllFieldsSet", "idsDlgCaptionError");
                return false;
            }

            // Check importing job settings.
            if (!WarnAboutIncompatibleSettings())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Skipped entirely when the user has silenced this warning. Otherwise it scans each job's
        /// media tree and asks at most once.
        /// </summary>
        protected bool WarnAboutIncompatibleSettings()
        {
            if (!Locator.Options.Warnings.QuietIncompatibleSettings)
            {
                bool hasChaptersSelected = false;

                // Only a TranscodeFileJobListVM that merges files and holds more than one active
                // job counts as having multiple chapters.
                bool hasMultipleChapters = (this is TranscodeFileJobListVM) && (((TranscodeFileJobListVM)this).IsMergingFiles && JobStack.ActiveJobs.Items.Count > 1);

                // hasChaptersSelected is declared outside the job loop, so once one job sets it,
                // it stays set for every job checked afterwards. hasPictures and
                // hasEnabledSubstreams restart for each job.
                foreach (MediaContentJobVM job in JobStack.ActiveJobs.Items)
                {
                    bool hasPictures = false;
                    bool hasEnabledSubstreams = false;

                    foreach (IItem item in job.MediaSource.Descendants())
                    {
                        // Any media item rotated by something other than a whole turn sets
                        // hasPictures. Example: Rotate of 90 or -90 sets it, while 0 or 720 does
                        // not.
                        if (item is IMediaItem && ((IMediaItem)item).Rotate % 360 != 0)
                        {
                            hasPictures = true;
                        }

                        if (item is PttItem && ((PttItem)item).GetChapters().Any())
                        {
                            var chapters = (((PttItem)item).GetChapters()).ToArray();
                            if (chapters != null)
                            {
                                // Chapters count as selected when there is more than one, or when
                                // the only chapter starts after zero. A single chapter at the very
                                // start counts as none.
                                if (chapters.Length > 1 || (chapters.Length == 1 && chapters.First().Start > 0))
                                {
                                    hasChaptersSelected = true;
                                }
                            }
                        }
                          
                        // by default all substreams are enabled. therefore, burning disabled substreams is not
                        // notified here.
                        if (item is ISubtitleStream && item.Enabled)
                        {
                            hasEnabledSubstreams = true;
                        }

                        // The warning fires on the first item where chapters or subtitles coincide
                        // with rotation or merging. The dialog's answer is returned at once, and
                        // no further items or jobs are checked.
                        if ((hasChaptersSelected || hasEnabledSubstreams) && (hasPictures || hasMultipleChapters))
                        {
                            // The quiet flag is passed by ref, so the dialog can update the stored
                            // option that suppresses future warnings.
                            if (!RecodeMessageBox.ShowYesNo(Ellemex.Recode.Resources.StringLoader.Load("idsNoChaptersOrSubtitlesMessage"),
                                Ellemex.Recode.Resources.StringLoader.Load("idsNoChaptersOrSubtitlesCaption"),
                                ref Locator.Options.Warnings.QuietIncompatibleSettings))
                            {
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// With more than one job and no Recode_Multiple_Jobs grant, that limitation is consumed in
        /// place of the one passed in, and the passed limitation is not consumed in that case.
        /// Example: three jobs without the grant return the result of consuming
        /// Recode_Multiple_Jobs.
        /// </summary>
        protected bool RespectMultipleJobsLimitation(LicenseLimitationId limitation)
        {         
            if (JobStack.Items.Count > 1 && !LicenseHelper.CheckLimitation((LicenseLimitationId.Recode_Multiple_Jobs)))
            {
                return LicenseHelper.ConsumeLicenseLimitation(LicenseLimitationId.Recode_Multiple_Jobs);
            }

            return LicenseHelper.ConsumeLicenseLimitation(limitation);
        }

        /// <summary>
        /// Confirming closes the overlay only if the job accepts its selection. Discarding copies
        /// the cached job back, re-reads the media source from it, and re-raises all of the job's
        /// properties before closing.
        /// </summary>
        private void CloseOverlay(bool value)
        {
            if (value)
            {
                if (ConfirmSelection(JobViewModel))
                {
                    OverlayIsActive = false;
                }
            }
            else
            {
                JobViewModel.Job.CopyFrom(_cachedJob);
                Helper.Serializer.MediaSourceItemSerializer.Read(JobViewModel.MediaSource, JobViewModel.Job);
                JobViewModel.ReportAllPropertiesChanged();

                OverlayIsActive = false;
            }
            // The cached job is dropped on both paths, including when confirmation fails and the
            // overlay stays open.
            _cachedJob = null;
        }

        /// <summary>
        /// Created once on first read. The command parameter must be a boxed bool, because the
        /// lambda unboxes it directly.
        /// </summary>
        public ICommand CloseOverlayCommand
        {
            get
            {
                if (_closeOverlayCommand == null)
                {
                    _closeOverlayCommand = new RelayCommand((param) =>
                    {
                        CloseOverlay((bool)param);
                    });
                }
                return _closeOverlayCommand;
            }
        }

        /// <summary>
        /// Chooses the first device whose name contains deviceName and that yields a profile. The
        /// recent profile is used only when recent profiles are enabled, the device has more
        /// profiles than MaxRecentProfiles, and its history is not empty. Otherwise the device's
        /// first profile is used.
        /// </summary>
        public void SelectTargetDevice(string deviceName)
        {
            ResetProfiles();
            bool found = false;
            foreach (DevicePresenter thisDevice in AllDevices)
            {
                // Substring match. Example: "Phone" matches both "Phone A" and "Phone B", and the
                // first of them in AllDevices order wins.
                if (thisDevice.Name.Contains(deviceName))
                {
                    // use recent profile if possible
                    bool useRecentProfile = Locator.Options.DevicesAndProfilesOptions.RecentProfiles.IsRecentProfilesEnabled && thisDevice.Profiles.Count > Locator.Options.DevicesAndProfilesOptions.RecentProfiles.MaxRecentProfiles &&
                        Locator.Options.DevicesAndProfilesOptions.RecentProfiles.GetProfiles(thisDevice.Name).Any();

                    if (useRecentProfile)
                    {
                        var recentProfiles = Locator.Options.DevicesAndProfilesOptions.RecentProfiles.GetProfiles(thisDevice.Name);
                        if (recentProfiles != null)
                        {
                            string lastused = recentProfiles.First();

                            foreach (ProfilePresenter thisProfile in thisDevice.Profiles)
                            {
                                // The most recent history entry is matched as a substring of the
                                // profile name, so the first profile containing it is taken.
                                if (thisProfile.Name.Contains(lastused))
                                {
                                    // The device has to be set before the profile, because
                                    // CurrentProfile reads and writes through CurrentDevice.
                                    CurrentDevice = thisDevice;
                                    CurrentProfile = thisProfile;
                                    found = true;
                                    break;
                                }
                            }
                        }
                    }

                    // if not, use first profile for device    
                    if (!found)
                    {
                        // A matching device with no profiles is skipped and the search continues.
                        // If no device matches at all, the selection left by ResetProfiles
                        // remains.
                        if (thisDevice.Profiles != null && thisDevice.Profiles.Count > 0)
                        {
                            CurrentDevice = thisDevice;
                            CurrentProfile = thisDevice.Profiles.First();
                            found = true;
                            break;
                        }
                    }
                }

                if (found)
                {
                    break;
                }
            }

            // Selecting a device always resets the target folder to the configured output path,
            // even when the user had chosen another folder.
            CurrentTargetPath = DefaultPaths.AddTrailingSlash(Locator.Options.Pathes.OutputPath);

            UpdateHWAProperties();

            if ((int)CurrentBaseProfileInfo.OutputSizeTypeID.ID != (int)OutputSizeTypes.FitToTarget)
            {
                CurrentBaseProfileInfo.OutputSizeTypeID.ID = OutputSizeTypes.Manual;
            }

            UpdateJobViewModels(false);

            OnProfileChanged();
        }

        /// <summary>
        /// Searches every device in AllDevices order. The first profile whose name contains
        /// profileName selects both that device and that profile.
        /// </summary>
        public void SelectTargetProfile(string profileName)
        {
            ResetProfiles();

            bool found = false;
            foreach (DevicePresenter thisDevice in AllDevices)
            {
                foreach (ProfilePresenter thisProfile in thisDevice.Profiles)
                {
                    if (thisProfile.Name.Contains(profileName))
                    {
                        // The device is assigned first because the CurrentProfile setter stores
                        // the profile on CurrentDevice.
                        CurrentDevice = thisDevice;
                        CurrentProfile = thisProfile;
                        found = true;
                        break;
                    }
                }

                if (found) break;
            }

            // As with SelectTargetDevice, the folder goes back to the configured output path, and
            // the size type is normalized before jobs are updated.
            CurrentTargetPath = DefaultPaths.AddTrailingSlash(Locator.Options.Pathes.OutputPath);

            UpdateHWAProperties();

            if ((int)CurrentBaseProfileInfo.OutputSizeTypeID.ID != (int)OutputSizeTypes.FitToTarget)
            {
                CurrentBaseProfileInfo.OutputSizeTypeID.ID = OutputSizeTypes.Manual;
            }

            UpdateJobViewModels(false);

            OnProfileChanged();
        }

        /// <summary>
        /// Asks the master view model to select the view registered under the name given to the
        /// constructor.
        /// </summary>
        public void ShowView()
        {
            Locator.Instance.MasterVM.TrySelectView(_viewModeName);
        }


        /// <summary>
        /// Created once on first read. The bool that StartJob returns is discarded.
        /// </summary>
        public ICommand StartCommand
        {
            get
            {
                if (_startJobCommand == null)
                {
                    _startJobCommand = new RelayCommand((param) =>
                    {                        
                        StartJob();                        
                    });
                }
                return _startJobCommand;
            }
        }

        /// <summary>
        /// Created once on first read. It invokes this class's Cancel override, which restores
        /// active jobs from their cache.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                if (_cancelJobCommand == null)
                {
                    _cancelJobCommand = new RelayCommand((param) =>
                    {
                        Cancel();
                    });
                }
                return _cancelJobCommand;
            }
        }

        /// <summary>
        /// The getter reads the current device's profile, not _currentProfile. With no device
        /// selected it returns null, whatever _currentProfile holds.
        /// </summary>
        public ProfilePresenter CurrentProfile
        {
            get
            {
                if (CurrentDevice == null)
                {
                    return null;
                }
                return CurrentDevice.CurrentProfile;
            }
            set
            {
                if (value != null)
                {
                    // Selectability is checked on the dispatcher before anything else runs, even
                    // when the profile's settings will not be copied.
                    value.CheckIfProfileIsSelectable(Dispatcher);
                }

                using (new NestedUpdater(this))
                {
                    // Settings are copied from the presenter only for an initialized list or a new
                    // import, and only when the presenter is not in custom mode. This way loading
                    // an existing job or re-selecting an edited profile keeps the current
                    // settings.
                    if (State == JobListState.Initialized || State == JobListState.ImportingNewJob)
                    {
                        if (value != null && value.ProfileInfo != null && !value.CustomMode)
                        {
                            CurrentBaseProfileInfo.CopyFrom(value.Select());

                            // The SubStreamDT mode is never kept. It is replaced by the default
                            // HWA mode, and for a 4K profile whose default mode lacks 4K support,
                            // by the first 4K-capable presenter, or Disable if none exists.
                            if (CurrentBaseProfileInfo.HardwareAcceleration == HardwareAccelerationMode.SubStreamDT)
                            {
                                CurrentBaseProfileInfo.HardwareAcceleration = EncoderGlobalSettings.DefaultHwaMode;
                                if (Is4KProfile(CurrentBaseProfileInfo.GUID, CurrentBaseProfileInfo.ParentGUID))
                                {
                                    if (!EncoderGlobalSettings.IsSupport4KForHWA(CurrentBaseProfileInfo.HardwareAcceleration))
                                    {
                                        var supportPresenters = EncoderGlobalSettings.SupportedHWAPresenters.ToList();
                                        
                                        for (int i = supportPresenters.Count - 1; i >= 0; i--)
                                        {
                                            if (!supportPresenters[i].IsSupport4K)
                                            {
                                                supportPresenters.RemoveAt(i);
                                            }
                                        }

                                        CurrentBaseProfileInfo.HardwareAcceleration = supportPresenters.Count > 0 ? supportPresenters[0].HWAMode : HardwareAccelerationMode.Disable;
                                    }
                                }
                            }

                            CurrentMasterProfileInfo = RecodeJobManager.GetMasterProfile(CurrentBaseProfileInfo);
                            ReportPropertyChanged("CurrentBaseProfileInfo");
                            UpdateHWAProperties();
                        }
                    }

                    // The previously selected presenter leaves custom mode. _currentProfile serves
                    // only as the memory of that previous selection.
                    if (_currentProfile != null)
                    {
                        _currentProfile.CustomMode = false;
                    }
                    _currentProfile = value;
                    if (CurrentDevice != null)
                    {
                        CurrentDevice.CurrentProfile = _currentProfile;
                        CurrentDevice.IsSelected = true;
                    }
                    ReportPropertyChanged("IsStartJobsButtonEnabled");
                    ReportPropertyChanged("ProfileInformationAvailable");
                    (EditProfileCommand as RelayCommand).RaiseCanExecuteChanged();

                    // Only an available profile is recorded as the device's user choice and as the
                    // preselected profile for this media type. That record is what ResetProfiles
                    // falls back to later.
                    if (_currentProfile != null && _currentProfile.ProfileInfo.IsAvailable && CurrentDevice != null)
                    {
                        CurrentDevice.RecodeDevice.UserSelectedProfileGUID = _currentProfile.ProfileInfo.GUID;

                        RecodeDeviceSelector.SetPreselectedProfileGUID(MediaType, this._currentProfile.ProfileInfo.GUID);
                        OnProfileChanged();
                    }

                    // For the smart-encode device, overall quality is forced to 0.5. The extra
                    // loop calls UpdateJobItemQuality directly, which bypasses the custom-quality
                    // check, so even jobs with their own quality receive 0.5.
                    if (IsSupportSmartEncodeDevice)
                    {
                        OverallVideoQuality = 0.5;

                        foreach (MediaContentJobVM item in JobStack.ActiveJobs.Items)
                        {
                            UpdateJobItemQuality(item, OverallVideoQuality);
                        }
                    }
                }
                // These three notifications are raised outside the NestedUpdater block, after the
                // batched update has been closed.
                ReportPropertyChanged("NeedHideSlider");
                ReportPropertyChanged("CanEditProfile");
                ReportPropertyChanged("IsShowEditTooltip");
            }
        }

        /// <summary>
        /// Splitting is offered only for the AVCHD container combined with MPEG2 or MPEG4_AVC
        /// video.
        /// </summary>
        public bool IsSplitFileAvailable
        {
            get
            {
                return
                    ((int)CurrentBaseProfileInfo.ContainerID.ID == (int)ContainerFormats.AVCHD) // Is AVCHD container
                    &&
                    (
                        ((int)CurrentBaseProfileInfo.VideoFormatID.ID == (int)VideoEncoding.MPEG2) // Is MPEG2
                        ||
                        ((int)CurrentBaseProfileInfo.VideoFormatID.ID == (int)VideoEncoding.MPEG4_AVC) // Is MPEG4_AVC
                    );
            }
        }
        
        /// <summary>
        /// The base profile field is set at construction and never cleared in this class, so in
        /// practice the result depends on whether a device is selected.
        /// </summary>
        public bool ProfileInformationAvailable
        {
            get
            {
                if (CurrentDevice != null && CurrentBaseProfileInfo != null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Clears the cached attribute views so the next binding read rebuilds them from the
        /// current master profile, then re-raises every property derived from the profile.
        /// </summary>
        protected virtual void OnProfileChanged()
        {
            ReportPropertyChanged("CurrentProfile");
            ReportPropertyChanged("CurrentQuality");

            RefreshDependantProperty(ref _outputQualityModes, "OutputQualityModes");
            RefreshDependantProperty(ref _outputFitToTargetSizes, "OutputFitToTargetSizes");
            RefreshDependantProperty(ref _outputSplitSizes, "OutputSplitSizes");
            
            ReportPropertyChanged("IsManualSetQuality");
            ReportPropertyChanged("IsFitToTarget");
            ReportPropertyChanged("IsAudioOnlyProfile");

            ReportPropertyChanged("IsTargetGroupVisible");
            ReportPropertyChanged("IsSplitFileAvailable");
            ReportPropertyChanged("OverallVideoQuality");
        }

        /// <summary>
        /// Setting the view to null makes the matching lazy getter rebuild it on the next read. For
        /// fit-to-target sizes, that rebuild also recreates the flattened list.
        /// </summary>
        private void RefreshDependantProperty(ref ICollectionView view, string propertyName)
        {
            view = null;
            ReportPropertyChanged(propertyName);
        }

        protected RecodeBaseProfile _currentBaseProfileInfo = new RecodeBaseProfile(true);

        /// <summary>
        /// The master profile supplies the allowed values for each attribute. Only this class and
        /// its subclasses can set it, and every change re-raises OutputQualityModes.
        /// </summary>
        public virtual RecodeBaseProfile CurrentMasterProfileInfo
        {
            get
            {
                return _currentMasterProfileInfo;
            }
            protected set
            {
                _currentMasterProfileInfo = value;
                ReportPropertyChanged("CurrentMasterProfileInfo");
                ReportPropertyChanged("OutputQualityModes");
            }
        }

        /// <summary>
        /// Returns null until a master profile exists. The view is built once per cache clear, and
        /// after building, CurrentQuality is set to the selection that UpdateCurrentSelection
        /// returns for that view.
        /// </summary>
        public ICollectionView OutputQualityModes
        {
            get
            {
                if (CurrentMasterProfileInfo == null)
                {
                    return null;
                }

                if (_outputQualityModes == null)
                {
                    _outputQualityModes = ViewFactory.EncoderIndependantView<OutputSizeTypes>(CurrentMasterProfileInfo.OutputSizeTypeID);
                    CurrentQuality = ViewFactory.UpdateCurrentSelection<OutputSizeTypes>(_outputQualityModes, CurrentQuality);
                }
                return _outputQualityModes;
            }
        }

        /// <summary>
        /// Reads and writes the base profile's output size type. A real change also resets the
        /// bitrate mode to the master profile's mode. The empty NestedUpdater block exists only for
        /// the effect of entering and leaving it.
        /// </summary>
        public virtual OutputSizeTypes CurrentQuality
        {
            get
            {
                return CurrentBaseProfileInfo.OutputSizeTypeID.ID;
            }
            set
            {
                if (value != CurrentBaseProfileInfo.OutputSizeTypeID.ID)
                {
                    CurrentBaseProfileInfo.OutputSizeTypeID.ID = value;
                    CurrentBaseProfileInfo.VideoBitRateModeID.ID = CurrentMasterProfileInfo.VideoBitRateModeID.ID;
                    
                    ReportPropertyChanged("CurrentQuality");

                    using (new NestedUpdater(this)) { }
                }
                
                // These notifications are raised even when the value did not change, so bindings
                // re-read the mode after every write.
                ReportPropertyChanged("IsManualSetQuality");
                ReportPropertyChanged("IsFitToTarget");
                ReportPropertyChanged("IsTargetGroupVisible");
            }
        }


        /// <summary>
        /// True only for Manual. FitToTarget and any other size type give false.
        /// </summary>
        public bool IsManualSetQuality
        {
            get
            {
                return CurrentBaseProfileInfo.OutputSizeTypeID.ID == OutputSizeTypes.Manual;
            }
        }

        /// <summary>
        /// Writing false always selects Manual, so any size type other than FitToTarget and Manual
        /// is replaced.
        /// </summary>
        public bool IsFitToTarget
        {
            get
            {
                return CurrentBaseProfileInfo.OutputSizeTypeID.ID == OutputSizeTypes.FitToTarget;
            }
            set
            {
                CurrentBaseProfileInfo.OutputSizeTypeID.ID = value ? OutputSizeTypes.FitToTarget : OutputSizeTypes.Manual;

                using (new NestedUpdater(this)) { }

                ReportPropertyChanged("IsManualSetQuality");
                ReportPropertyChanged("IsFitToTarget");
                ReportPropertyChanged("NeedHideSlider");
            }
        }

        /// <summary>
        /// True when the selected profile belongs to the device whose GUID equals
        /// RecodeDeviceSelector.SupportSmartEncodeGUID.
        /// </summary>
        bool IsSupportSmartEncodeDevice
        {
            get
            {
                return CurrentProfile != null && CurrentProfile.ProfileInfo != null && CurrentProfile.ProfileInfo.DeviceGUID == RecodeDeviceSelector.SupportSmartEncodeGUID;
            }
        }

        /// <summary>
        /// The quality slider is hidden in fit-to-target mode and for the smart-encode device,
        /// which fixes quality at 0.5 in the CurrentProfile setter.
        /// </summary>
        public bool NeedHideSlider
        {
            get
            {
                return this.IsFitToTarget || IsSupportSmartEncodeDevice;
            }
        }

        /// <summary>
        /// True except when the selected profile belongs to the smart-encode device, and also true
        /// when no profile is selected.
        /// </summary>
        public bool IsShowEditTooltip
        {
            get
            {
                return !((CurrentProfile != null) && (CurrentProfile.ProfileInfo != null) && CurrentProfile.ProfileInfo.DeviceGUID.Equals(RecodeDeviceSelector.SupportSmartEncodeGUID));
            }
        }

        /// <summary>
        /// Editing needs an available profile that does not belong to the smart-encode device.
        /// EditProfileCommand's CanExecute checks the license separately.
        /// </summary>
        public bool CanEditProfile
        {
            get
            {
                return CurrentProfile != null && CurrentProfile.ProfileInfo != null &&
                    (
                        CurrentProfile.ProfileInfo.IsAvailable && !IsSupportSmartEncodeDevice
                    );
            }
        }

        /// <summary>
        /// The target size group is shown for every profile that has a video format.
        /// </summary>
        public virtual bool IsTargetGroupVisible
        {
            get
            {
                return !IsAudioOnlyProfile;
            }
        }

        /// <summary>
        /// A profile with an Unspecified video format is treated as audio only. Fit-to-target sizes
        /// and the target group are then hidden.
        /// </summary>
        public bool IsAudioOnlyProfile
        {
            get
            {
                return CurrentBaseProfileInfo != null && CurrentBaseProfileInfo.VideoFormatID.ID == VideoEncoding.Unspecified;
            }
        }

        /// <summary>
        /// A one-shot flag. The fit-to-target list clears it on its next rebuild, after using it to
        /// choose the default size.
        /// </summary>
        public bool IsChangeBySelectProfile
        {
            get
            {
                return isChangeBySelectProfile;
            }
            set
            {
                isChangeBySelectProfile = value;
            }
        }

        private bool isChangeBySelectProfile = false;

        /// <summary>
        /// Returns null for audio-only profiles or before a master profile exists. The view is
        /// rebuilt only after it has been cleared, but the text refresh at the end runs on every
        /// read.
        /// </summary>
        public List<Object> OutputFitToTargetSizes
        {
            get
            {
                if (CurrentMasterProfileInfo == null || IsAudioOnlyProfile)
                {
                    return null;
                }

                if (_outputFitToTargetSizes == null)
                {
                    // Sizes are sorted in descending order. A defined current size is then set to
                    // the selection UpdateCurrentSelection returns for this view, while an
                    // Undefined custom size is left as it is.
                    _outputFitToTargetSizes = ViewFactory.EncoderIndependantView<OutputFitToTargetSize>(CurrentMasterProfileInfo.OutputFitToTargetSizeID, ViewFactory.ViewSortingMode.Descending);

                    var currentSize = CurrentBaseProfileInfo.OutputFitToTargetSizeID.ID;
                    if (currentSize != OutputFitToTargetSize.Undefined)
                    {
                        CurrentBaseProfileInfo.OutputFitToTargetSizeID.ID = ViewFactory.UpdateCurrentSelection<OutputFitToTargetSize>(_outputFitToTargetSizes, currentSize);
                    }

                    // The flattened list always starts with a synthetic None entry carrying the
                    // localized idsNone caption, followed by every view item in order. If the view
                    // has no current item, the list stays empty.
                    _listOutputFitToTargetSizes = new List<Object>();
                    if (_outputFitToTargetSizes.CurrentItem != null)
                    {
                        ProfileAttributeItem<OutputFitToTargetSize> customValue = ProfileAttributeItem<OutputFitToTargetSize>.Create(OutputFitToTargetSize.None);
                        customValue.Caption = Ellemex.Recode.Resources.StringLoader.Load("idsNone");
                        _listOutputFitToTargetSizes.Add(customValue);

                        _outputFitToTargetSizes.MoveCurrentToFirst();

                        // The walk stops when MoveCurrentToNext returns false at the end, or when
                        // CurrentItem becomes null.
                        for (var moveNext = true; moveNext && _outputFitToTargetSizes.CurrentItem != null; moveNext = _outputFitToTargetSizes.MoveCurrentToNext())
                        {
                            _listOutputFitToTargetSizes.Add(_outputFitToTargetSizes.CurrentItem);
                        }

                        if (CurrentBaseProfileInfo != null && CurrentBaseProfileInfo.OutputFitToTargetSizeID != null && CurrentBaseProfileInfo.OutputFitToTargetSizeID.ID != OutputFitToTargetSize.Undefined)
                        {
                            // Right after a profile change, the size is chosen by profile name.
                            // Any other profile name gets None with Manual.
                            if (IsChangeBySelectProfile) //After select a new profile, base fit to size unspecified
                            {
                                IsChangeBySelectProfile = false;

                                if (CurrentBaseProfileInfo.ProfileName == "DVD")
                                {
                                    CurrentBaseProfileInfo.OutputFitToTargetSizeID.ID = OutputFitToTargetSize.FTT_DVD_2B; //DVD base fit to size 4.7G
                                    CurrentBaseProfileInfo.OutputSizeTypeID.ID = OutputSizeTypes.FitToTarget;
                                }
                                else
                                {
                                    CurrentBaseProfileInfo.OutputFitToTargetSizeID.ID = OutputFitToTargetSize.None;
                                    CurrentBaseProfileInfo.OutputSizeTypeID.ID = OutputSizeTypes.Manual;
                                }

                                ReportPropertyChanged("IsFitToTarget");
                            }
                            else
                            {
                                // On an ordinary rebuild, a list that is not in fit-to-target mode
                                // has its size forced to None, which keeps size and mode
                                // consistent.
                                if (CurrentBaseProfileInfo.OutputSizeTypeID.ID != OutputSizeTypes.FitToTarget)
                                {
                                    CurrentBaseProfileInfo.OutputFitToTargetSizeID.ID = OutputFitToTargetSize.None;
                                    CurrentBaseProfileInfo.OutputSizeTypeID.ID = OutputSizeTypes.Manual;
                                    ReportPropertyChanged("IsFitToTarget");
                                }
                            }
                        }
                    }
                }

                // The text is computed on every read. While the size is None, it is remembered as
                // the None label that the debounced setter compares against.
                var textValue = GetOutputFitToTargetSizeText();
                if ((int)CurrentBaseProfileInfo.OutputFitToTargetSizeID.ID == (int)OutputFitToTargetSize.None)
                {
                    _noneOutputFitToTargetSizeID = textValue;
                }

                // Assigning the text starts the debounce timer, so each read of this list also
                // schedules a deferred attribute update.
                OutputFitToTargetSizeText = textValue;

                return _listOutputFitToTargetSizes;
            }
        }

        /// <summary>
        /// Known sizes use their localized description. An Undefined size shows its raw number.
        /// Example: Undefined with NumValue 3000 gives "3000".
        /// </summary>
        private string GetOutputFitToTargetSizeText()
        {
            if (CurrentBaseProfileInfo == null)
            {
                return string.Empty;
            }

            ProfileEnumAttribute<OutputFitToTargetSize> enumAttribute = CurrentBaseProfileInfo.OutputFitToTargetSizeID;
            if (enumAttribute.ID != OutputFitToTargetSize.Undefined)
            {
                return enumAttribute.ID.GetLocalizedDescription();
            }
            return enumAttribute.NumValue.ToString();
        }


        /// <summary>
        /// _noneOutputFitToTargetSizeID holds the display text of the None entry.
        /// _outputFitToTargetSizeValue holds the latest entered text until the timer applies it.
        /// </summary>
        private string _noneOutputFitToTargetSizeID = string.Empty;
        private string _outputFitToTargetSizeValue = null;
        /// <summary>
        /// The getter always recomputes from the profile, so text still waiting for the timer is
        /// not shown by the getter.
        /// </summary>
        public string OutputFitToTargetSizeText
        {
            get
            {
                return GetOutputFitToTargetSizeText();
            }
            set
            {
                if (null == _timerUpdateOutputFitToTargetSize)
                {
                    // The timer is created on the first set, with a 200 ms interval. Every later
                    // set restarts it. Example: entering "4", "47" and "470" within 200 ms applies
                    // only "470".
                    _timerUpdateOutputFitToTargetSize = new System.Timers.Timer(200);
                    _timerUpdateOutputFitToTargetSize.Elapsed += ((object source, System.Timers.ElapsedEventArgs e) =>
                    {
                        // The handler disables the timer first, so each burst of input is applied
                        // exactly once.
                        _timerUpdateOutputFitToTargetSize.Enabled = false;

                        // System.Timers.Timer raises Elapsed on a thread-pool thread here, so the
                        // text is parsed into the base profile attribute off the UI thread.
                        ViewFactory.SetAttributeItem<OutputFitToTargetSize>(_outputFitToTargetSizes, _outputFitToTargetSizeValue, CurrentBaseProfileInfo.OutputFitToTargetSizeID);

                        // Matching the None label case-insensitively, or parsing to Undefined with
                        // None's numeric value, resets the size to None. It also switches the mode
                        // to Manual when the mode was anything else.
                        if (String.Compare(_outputFitToTargetSizeValue, _noneOutputFitToTargetSizeID, StringComparison.CurrentCultureIgnoreCase) == 0
                        || (CurrentBaseProfileInfo.OutputFitToTargetSizeID.ID == OutputFitToTargetSize.Undefined && CurrentBaseProfileInfo.OutputFitToTargetSizeID.NumValue == (int)OutputFitToTargetSize.None))
                        {
                            _outputFitToTargetSizeValue = _noneOutputFitToTargetSizeID;
                            CurrentBaseProfileInfo.OutputFitToTargetSizeID.ID = OutputFitToTargetSize.None;
                            if (CurrentBaseProfileInfo.OutputSizeTypeID.ID != OutputSizeTypes.Manual)
                            {
                                CurrentBaseProfileInfo.OutputSizeTypeID.ID = OutputSizeTypes.Manual;
                                ReportPropertyChanged("IsFitToTarget");
                            }
                        }

                        // The NestedUpdater block is run synchronously on the UI dispatcher, so
                        // the batched update happens on that thread while the timer thread waits.
                        App.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            using (new NestedUpdater(this)) { }
                        }));

                        ReportPropertyChanged("OutputFitToTargetSizeText");
                    });
                    // This notification is raised once, when the timer is created. It is separate
                    // from the per-set notification below.
                    ReportPropertyChanged("OutputFitToTargetSizeText");
                }

                // The value is stored and the timer restarted only while a base profile exists.
                // Disabling before enabling resets the interval.
                if (null != CurrentBaseProfileInfo)
                {               
                    _outputFitToTargetSizeValue = value;
                    _timerUpdateOutputFitToTargetSize.Enabled = false;
                    ReportPropertyChanged("OutputFitToTargetSizeText");
                    _timerUpdateOutputFitToTargetSize.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Returns null before a master profile exists. Building the view also refreshes
        /// OutputSplitSizeText and IsSplitFile, so the split controls stay in step with the new
        /// view.
        /// </summary>
        public ICollectionView OutputSplitSizes
        {
            get
            {
                if (CurrentMasterProfileInfo == null)
                {
                    return null;
                }

                if (_outputSplitSizes == null)
                {
                    _outputSplitSizes = ViewFactory.EncoderIndependantView<OutputSplitSize>(CurrentMasterProfileInfo.OutputSplitSizeID, ViewFactory.ViewSortingMode.Descending);
                    OutputSplitSizeText = GetOutputSplitSizeText();
                    ReportPropertyChanged("IsSplitFile");
                }
                return _outputSplitSizes;
            }
        }

        /// <summary>
        /// An Undefined split size with NumValue 0 is replaced by the last remembered size,
        /// together with its remembered number when that size is Special.
        /// </summary>
        public void CheckOutputSplitSizeIsRight()
        {
            if (CurrentBaseProfileInfo != null && CurrentBaseProfileInfo.OutputSplitSizeID != null
                && CurrentBaseProfileInfo.OutputSplitSizeID.ID == OutputSplitSize.Undefined && CurrentBaseProfileInfo.OutputSplitSizeID.NumValue == 0)
            {
                CurrentBaseProfileInfo.OutputSplitSizeID.ID = _previous;
                if (_previous == OutputSplitSize.Special)
                {
                    CurrentBaseProfileInfo.OutputSplitSizeID.NumValue = _previousValue;
                }
                ReportPropertyChanged("OutputSplitSizeText");
            }
        }

        /// <summary>
        /// Disabled means no split. Turning splitting off stores the current size, and its number
        /// when Special; turning it back on restores both. Example: Special 1500 goes off and comes
        /// back as Special 1500.
        /// </summary>
        public bool IsSplitFile
        {
            get
            {
                return CurrentBaseProfileInfo != null && CurrentBaseProfileInfo.OutputSplitSizeID.ID != OutputSplitSize.Disabled;
            }
            set
            {
                if (value != IsSplitFile)
                {
                    if (value)
                    {
                        CurrentBaseProfileInfo.OutputSplitSizeID.ID = _previous;
                        if (_previous == OutputSplitSize.Special)
                        {
                            CurrentBaseProfileInfo.OutputSplitSizeID.NumValue = _previousValue;
                        }
                    }
                    else
                    {
                        _previous = CurrentBaseProfileInfo.OutputSplitSizeID.ID;
                        if (_previous == OutputSplitSize.Special)
                        {
                            _previousValue = CurrentBaseProfileInfo.OutputSplitSizeID.NumValue;
                        }
                        CurrentBaseProfileInfo.OutputSplitSizeID.ID = OutputSplitSize.Disabled;
                    }
                    // Each job receives only the split size ID, not NumValue, so jobs with a
                    // Special size keep whatever number they held.
                    CustomUpdateJobViewModels((item) =>
                    {
                        item.CurrentBaseProfileInfo.OutputSplitSizeID.ID = CurrentBaseProfileInfo.OutputSplitSizeID.ID;
                    });
                    ReportPropertyChanged("IsSplitFile");
                    ReportPropertyChanged("OutputSplitSizeText");
                }
            }
        }

        /// <summary>
        /// The size that enabling splitting restores, and the text shown while splitting is
        /// disabled. It starts at FSS_700M.
        /// </summary>
        OutputSplitSize _previous = OutputSplitSize.FSS_700M; // Default profile size
        int _previousValue = 0;

        /// <summary>
        /// Special shows its number. Disabled shows the remembered size, so the field displays what
        /// enabling would restore. Any other size shows its localized description.
        /// </summary>
        private string GetOutputSplitSizeText()
        {
            if (CurrentBaseProfileInfo == null)
            {
                return string.Empty;
            }
            ProfileEnumAttribute<OutputSplitSize> enumAttribute = CurrentBaseProfileInfo.OutputSplitSizeID;
            if (enumAttribute.ID == OutputSplitSize.Special)
            {
                return enumAttribute.NumValue.ToString();
            }
            else if (enumAttribute.ID == OutputSplitSize.Disabled)
            {
                return _previous.GetLocalizedDescription();
            }
            else
            {
                return enumAttribute.ID.GetLocalizedDescription();
            }
        }

        /// <summary>
        /// Unchanged text is ignored. Otherwise the text is parsed into the base profile attribute,
        /// and the whole attribute, number included, is copied to each job.
        /// </summary>
        public string OutputSplitSizeText
        {
            get
            {
                return GetOutputSplitSizeText();
            }
            set
            {
                if (CurrentBaseProfileInfo != null && value != OutputSplitSizeText)
                {
                    ViewFactory.SetAttributeItem<OutputSplitSize>(OutputSplitSizes, value, CurrentBaseProfileInfo.OutputSplitSizeID);

                    CustomUpdateJobViewModels((item) =>
                    {
                        item.CurrentBaseProfileInfo.OutputSplitSizeID.CopyFrom(CurrentBaseProfileInfo.OutputSplitSizeID);
                    });
                }
                // The notification is raised even for ignored text, so the binding re-reads the
                // normalized value.
                ReportPropertyChanged("OutputSplitSizeText");
            }
        }


        /// <summary>
        /// Called when any profile attributes have been changed and all items have to be updated.
        /// </summary>
        public virtual void OnProfileReset()
        {            
            // Forces a full update of every job first. Only then is each job told that the profile
            // reset has completed.
            UpdateJobViewModels(true);

            ReportPropertyChanged("OverallVideoQuality");

            // Items are enumerated as JobVMBase, so this loop does not depend on the concrete job
            // view model type.
            foreach (JobVMBase item in JobStack.ActiveJobs.Items)
            {
                item.FireProfileResetCompleteEvent();
            }
        }

        /// <summary>
        /// The selected device's GUID is read before the list may be rebuilt. The device can then
        /// be found again by GUID in a fresh list.
        /// </summary>
        public virtual void RefreshJobViewModel()
        {
            string selectedDeviceGUID = string.Empty;

            // Find out the selected device guid
            if (AllDevices != null)
            {
                DevicePresenter selectedDevice = AllDevices.Where(i => i.IsSelected == true).FirstOrDefault();

                if (selectedDevice != null)
                {
                    selectedDeviceGUID = selectedDevice.GUID;
                }
            }

            if (AllDevices == null)
            {
                AllDevices = RecodeDeviceSelector.CreateDeviceListForMediaType(MediaType, JobManager);
            }

            // set current device only when not null
            if (!string.IsNullOrEmpty(selectedDeviceGUID))
            {
                // Re-selection happens only when a device was marked selected. Otherwise
                // CurrentDevice keeps its value.
                CurrentDevice = AllDevices.Where(i => i.GUID == selectedDeviceGUID).FirstOrDefault();
            }

            if (CurrentDevice == null)
            {
                // When nothing was re-selected, the device that was current before the last change
                // is restored, provided it is still in the list.
                if (AllDevices.Contains(_oldDevice))
                {
                    CurrentDevice = _oldDevice;
                }
            }

            // Passing false means no arbitrary first profile is taken when neither the old GUID
            // nor a preselected GUID matches. The profile is cleared instead.
            ResetProfiles(false);
        }

        /// <summary>
        /// Active jobs are restored from their cache only when the base cancel succeeds.
        /// </summary>
        public override bool Cancel()
        {
            if (base.Cancel())
            {
                JobStack.ActiveJobs.RestoreFromCache(true);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Executing consumes the Recode_Edit_Profiles limitation before any other check.
        /// CanExecute only requires a profile that is allowed by the license.
        /// </summary>
        public ICommand EditProfileCommand
        {
            get
            {
                if (_editProfileCommand == null)
                {
                    _editProfileCommand = new RelayCommand((a) =>
                        {
                            if (LicenseHelper.ConsumeLicenseLimitation(LicenseLimitationId.Recode_Edit_Profiles))
                            {
                                if (CurrentProfile != null && CurrentProfile.AllowedByLicense)
                                {
                                    // CreateEditProfileDialog may return null. The command then
                                    // stops, and the limitation has already been consumed.
                                    EditProfileDlg dlg = CreateEditProfileDialog();

                                    if (dlg != null)
                                    {                                        
                                        int level5InitVal = 0;
                                        string levelCustomVal = "";
                                        int level1SelVal = level5InitVal, level2SelVal = level5InitVal, level3SelVal = level5InitVal, levelEndVal = level5InitVal;
                                        // The liveGuide levels are saved before the dialog opens.
                                        // For two specific first-level values, Select is called
                                        // with fixed arguments, and the saved levels are restored
                                        // after the dialog closes.
                                        if (Locator.Instance.MasterVM.liveGuide != null)
                                        {
                                            level1SelVal = Locator.Instance.MasterVM.liveGuide.GetLevelValue((OperationLevel.First));
                                            level2SelVal = Locator.Instance.MasterVM.liveGuide.GetLevelValue((OperationLevel.Middle));
                                            level3SelVal = Locator.Instance.MasterVM.liveGuide.GetLevelValue((OperationLevel.Last));
                                            levelEndVal = Locator.Instance.MasterVM.liveGuide.GetLevelValue((OperationLevel.CustomEnd));

                                            if(3 == level1SelVal)
                                            {
                                                Locator.Instance.MasterVM.liveGuide.Select(3, 6, level5InitVal, level5InitVal, 2, 0, levelCustomVal, levelCustomVal);
                                            }
                                            else if(2 == level1SelVal)
                                            {
                                                Locator.Instance.MasterVM.liveGuide.Select(2, 4, level5InitVal, level5InitVal, 2, 0, levelCustomVal, levelCustomVal);
                                            }
                                        }
                                        
                                        dlg.ShowDialog();
                                        if (Locator.Instance.MasterVM.liveGuide != null)
                                        {
                                            Locator.Instance.MasterVM.liveGuide.Select(level1SelVal, level2SelVal, level3SelVal, level5InitVal, levelEndVal , 0, levelCustomVal, levelCustomVal);
                                        }

                                        // When the dialog created a new profile, the matching
                                        // device is selected by GUID, and then the profile with
                                        // the same name on that device.
                                        if (dlg.DeviceForCreatedProfile != null && dlg.CreatedProfile != null)
                                        {
                                            CurrentDevice = AllDevices.Where(i => i.GUID == dlg.DeviceForCreatedProfile.GUID).FirstOrDefault();
                                            foreach (ProfilePresenter item in CurrentDevice.Profiles)
                                            {
                                                if (item.ProfileInfo.ProfileName == dlg.CreatedProfile.ProfileName)
                                                {
                                                    CurrentProfile = item;
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Otherwise the presenter is marked custom when the
                                            // list's base profile no longer equals the presenter's
                                            // stored profile. The profile-dependent properties are
                                            // then re-raised inside one NestedUpdater.
                                            CurrentProfile.CustomMode = !CurrentBaseProfileInfo.IsEqualTo(CurrentProfile.ProfileInfo);

                                            using (new NestedUpdater(this))
                                            {
                                                OnProfileChanged();
                                            }
                                        }

                                        ReportPropertyChanged("CurrentBaseProfileInfo");
                                        UpdateHWAProperties();
                                    }
                                }
                            }
                        }, (a) => {
                            return CurrentProfile != null && CurrentProfile.AllowedByLicense;
                        });
                }

                return _editProfileCommand;
            }
        }

        /// <summary>
        /// Subclasses provide the dialog for their media type and may return null.
        /// </summary>
        protected abstract Ellemex.Recode.Dialogs.EditProfileDlg CreateEditProfileDialog();

        /// <summary>
        /// An empty result, such as a cancelled picker, leaves the current path. The
        /// CurrentTargetPath setter validates and stores any chosen folder.
        /// </summary>
        public virtual void BrowseForTargetPath()
        {
            string currentPath = CurrentTargetPath;
            string newPath = RecodePickerDialog.SelectFolder(currentPath);
            if (!string.IsNullOrEmpty(newPath))
            {
                CurrentTargetPath = DefaultPaths.AddTrailingSlash(newPath);
            }
        }

        /// <summary>
        /// Created once on first read. It opens the folder picker through BrowseForTargetPath.
        /// </summary>
        public ICommand BrowsePathCommand
        {
            get
            {
                if (_browsePathCommand == null)
                {
                    _browsePathCommand = new RelayCommand((a) =>
                    {
                        BrowseForTargetPath();
                    });
                }
                return _browsePathCommand;
            }
        }

        /// <summary>
        /// Exposes the raw license state so bindings can distinguish each state.
        /// </summary>
        public RecodeLimitationState IsEditProfilesLicensed
        {
            get
            {
                return LicenseHelper.CheckLimitationState(LicenseLimitationId.Recode_Edit_Profiles);
            }
        }

        /// <summary>
        /// Partial licensing is the case in which profile editing is advertised.
        /// </summary>
        public bool IsEditProfilesAdvertised
        {
            get
            {
                return LicenseHelper.CheckLimitationState(LicenseLimitationId.Recode_Edit_Profiles) == RecodeLimitationState.Partial;
            }
        }

        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        public override void OnAppClosing()
        {
            base.OnAppClosing();
        }

        /// <summary>
        /// Drops the cached overlay job, so a later discard in CloseOverlay has no snapshot to
        /// restore from.
        /// </summary>
        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            _cachedJob = null;
        }

        /// <summary>
        /// Fixed at construction. It selects the device list, the options instance and the
        /// preselected profile store for this list.
        /// </summary>
        public MediaSourceType MediaType { get; private set; }
        /// <summary>
        /// Subclasses may replace the list. RefreshJobViewModel rebuilds it when it is null.
        /// </summary>
        public virtual ObservableCollection<DevicePresenter> AllDevices { get; protected set; }



        /// <summary>
        /// Step 1 disables hardware acceleration when the codec cannot use it, and moves an
        /// unsupported mode to the default. Step 2 picks the H265 HWA list selector from the
        /// profile. Step 3 switches the global list when the selector differs and takes that list's
        /// first mode.
        /// </summary>
        private void UpdateHWAProperties()
        {
            int defaultSupportedHWA = EncoderGlobalSettings.H265HWAList;

            if (!HWAIsSupportedByCodec)
            {                
                HWAMode = HardwareAccelerationMode.Disable;
            }
            else if (HWAMode != HardwareAccelerationMode.Disable && !EncoderGlobalSettings.SupportedHWA.Contains(HWAMode))
            {                
                HWAMode = EncoderGlobalSettings.DefaultHwaMode;
            }

            // For a 4K profile whose mode lacks 4K support, the first 4K-capable presenter is
            // chosen, or Disable if there is none, and the selector becomes 0.
            if (Is4KProfile(CurrentBaseProfileInfo.GUID, CurrentBaseProfileInfo.ParentGUID) && !EncoderGlobalSettings.IsSupport4KForHWA(HWAMode))
            {
                var supportPresenters = EncoderGlobalSettings.SupportedHWAPresenters.ToList();
                for (int i = supportPresenters.Count - 1; i >= 0; i--)
                {
                    if (!supportPresenters[i].IsSupport4K)
                    {
                        supportPresenters.RemoveAt(i);
                    }
                }

                defaultSupportedHWA = 0;

                HWAMode = supportPresenters.Count > 0 ? supportPresenters[0].HWAMode : HardwareAccelerationMode.Disable;
            }
            else
            {
                // Each interlaced H265 sub-profile maps to its own selector value, 1, 2 or 4.
                // Every other sub-profile, and every 4K profile, uses 0.
                if (CurrentBaseProfileInfo.SubProfile == SubProfile.H265_8Bit_Interlaced ||
                    CurrentBaseProfileInfo.SubProfile == SubProfile.H265_10Bit_Interlaced ||
                    CurrentBaseProfileInfo.SubProfile == SubProfile.H265_12Bit_Interlaced)
                {
                    switch (CurrentBaseProfileInfo.SubProfile)
                    {
                        case SubProfile.H265_8Bit_Interlaced:
                        {
                            defaultSupportedHWA = 1;
                        }
                            break;
                        case SubProfile.H265_10Bit_Interlaced:
                        {
                            defaultSupportedHWA = 2;
                        }
                            break;
                        case SubProfile.H265_12Bit_Interlaced:
                        {
                            defaultSupportedHWA = 4;
                        }
                            break;
                    }
                }
                else
                {
                    defaultSupportedHWA = 0;
                }
            }

            // Switching the global list overrides the mode chosen above with the first presenter
            // of the new list. Example: H265_10Bit_Interlaced while the global list is 0 switches
            // to list 2, and the mode becomes that list's first presenter, or Disable.
            if (EncoderGlobalSettings.H265HWAList != defaultSupportedHWA)
            {
                EncoderGlobalSettings.SwitchHardwareAccelerationList(defaultSupportedHWA);
                var supportPresenters = EncoderGlobalSettings.SupportedHWAPresenters.ToList();

                HWAMode = supportPresenters.Count > 0 ? supportPresenters[0].HWAMode : HardwareAccelerationMode.Disable;
            }

            // Every HWA-related binding is re-raised, whether or not anything changed.
            ReportPropertyChanged("HWAMode"); 
            ReportPropertyChanged("HardwareAcceleration"); 
            ReportPropertyChanged("HWAIsSupportedByCodec");
            ReportPropertyChanged("HWAIsAvailable");
            ReportPropertyChanged("HardwareAccelerationTitle");
            ReportPropertyChanged("IsMultipleHWAModes");
            ReportPropertyChanged("CurrentSupportedHWAPresenters");
        }
        
        /// <summary>
        /// A new command is created on every read. Each execution toggles the expanded state.
        /// </summary>
        public ICommand ExpandHWAModesCommand
        {
            get
            {
                return new RelayCommand((param) =>
                {
                    IsHWAModesListExpanded = !IsHWAModesListExpanded;
                });
            }
        }

        /// <summary>
        /// The backing field is static, so the expanded state is shared by every job list. The
        /// notifications are raised only on this instance.
        /// </summary>
        public bool IsHWAModesListExpanded
        {
            get
            {
                return _isHWAModesListExpanded;
            }
            set
            {
                if (_isHWAModesListExpanded != value)
                {
                    _isHWAModesListExpanded = value;
                    ReportPropertyChanged("IsHWAModesListExpanded");
                    ReportPropertyChanged("HardwareAccelerationTitle");
                }
            }
        }

        /// <summary>
        /// Reading the title also changes data. Under DXVA, when the TranscodeHelper flag checked
        /// here is false, Bob deinterlacing becomes Reverse_Telecine, and every read forces a full
        /// update of all jobs.
        /// </summary>
        public string HardwareAccelerationTitle
        {
            get
            {
                if (HWAMode == HardwareAccelerationMode.DXVA &&
                    !Helper.TranscodeHelper.IsInterlacedForATI &&
                    CurrentBaseProfileInfo.DeinterlaceID.ID == Deinterlacing.Bob)
                {
                    CurrentBaseProfileInfo.DeinterlaceID.ID = Deinterlacing.Reverse_Telecine;
                }

                UpdateJobViewModels(true);
                
                if (HWAMode == HardwareAccelerationMode.Disable)
                {
                    return Ellemex.Recode.Resources.StringLoader.Load("idsHardwareAccelerationSimple");
                }

                // An expanded list with several modes shows a generic title. Otherwise the title
                // includes the localized name of the current mode.
                if (EncoderGlobalSettings.MultipleHWAModes && IsHWAModesListExpanded)
                {
                    return Ellemex.Recode.Resources.StringLoader.Load("idsHardwareAcceleration");
                }
                else
                {
                    return String.Format(Ellemex.Recode.Resources.StringLoader.Load("idsHardwareAccelerationNamed"), HWAMode.GetLocalizedDescription());
                }
            }
        }

        /// <summary>
        /// For 4K profiles only 4K-capable presenters count. Example: three presenters of which
        /// only one supports 4K give false.
        /// </summary>
        public bool IsMultipleHWAModes
        {
            get
            {
                if (Is4KProfile(CurrentBaseProfileInfo.GUID, CurrentBaseProfileInfo.ParentGUID) && EncoderGlobalSettings.MultipleHWAModes)
                {
                    var supportPresenters = EncoderGlobalSettings.SupportedHWAPresenters.ToList();

                    for (int i = supportPresenters.Count - 1; i >= 0; i--)
                    {
                        if (!supportPresenters[i].IsSupport4K)
                        {
                            supportPresenters.RemoveAt(i);
                        }
                    }

                    return supportPresenters.Count > 1;
                }

                return EncoderGlobalSettings.MultipleHWAModes;
            }
        }

        /// <summary>
        /// The mode is stored in the base profile. Each real change pushes a forced update to every
        /// job.
        /// </summary>
        public HardwareAccelerationMode HWAMode
        {
            get
            {
                return CurrentBaseProfileInfo.HardwareAcceleration;
            }
            set
            {
                if (HWAMode != value)
                {                    
                    CurrentBaseProfileInfo.HardwareAcceleration = value;                    
                    UpdateJobViewModels(true);
                    ReportPropertyChanged("HWAMode");
                    ReportPropertyChanged("HardwareAccelerationTitle");
                }
            }
        }

        /// <summary>
        /// Any nonzero mode reads as true. Turning acceleration on starts from the default mode and
        /// may then be overridden for 4K or interlaced H265 profiles. Each intermediate HWAMode
        /// write triggers a job update.
        /// </summary>
        public bool HardwareAcceleration
        {
            get
            {
                return (uint)(int)CurrentBaseProfileInfo.HardwareAcceleration != 0;
            }
            set
            {
                if (value != HardwareAcceleration)
                {
                    HWAMode = value ? EncoderGlobalSettings.DefaultHwaMode : HardwareAccelerationMode.Disable;

                    if (Is4KProfile(CurrentBaseProfileInfo.GUID, CurrentBaseProfileInfo.ParentGUID) && !EncoderGlobalSettings.IsSupport4KForHWA(HWAMode))
                    {
                        var supportPresenters = EncoderGlobalSettings.SupportedHWAPresenters.ToList();
                        for (int i = supportPresenters.Count - 1; i >= 0; i--)
                        {
                            if (!supportPresenters[i].IsSupport4K)
                            {
                                supportPresenters.RemoveAt(i);
                            }
                        }
                        HWAMode = supportPresenters.Count > 0 ? supportPresenters[0].HWAMode : HardwareAccelerationMode.Disable;
                    }
                    else
                    {
                        // For interlaced H265 sub-profiles, the first presenter of the current
                        // global list replaces the default mode.
                        if (HWAMode != HardwareAccelerationMode.Disable)
                        {
                            if (CurrentBaseProfileInfo.SubProfile == SubProfile.H265_8Bit_Interlaced
                                || CurrentBaseProfileInfo.SubProfile == SubProfile.H265_10Bit_Interlaced
                                || CurrentBaseProfileInfo.SubProfile == SubProfile.H265_12Bit_Interlaced)
                            {
                                var supportPresenters = EncoderGlobalSettings.SupportedHWAPresenters.ToList();
                                HWAMode = supportPresenters.Count > 0 ? supportPresenters[0].HWAMode : HardwareAccelerationMode.Disable;
                            }
                        }
                    }

                    ReportPropertyChanged("HardwareAcceleration");
                }
            }
        }

        /// <summary>
        /// A 4K profile is supported when at least one 4K-capable presenter exists. Any other
        /// profile needs the Blu-ray container, or AVCHD with MPEG2 or MPEG4_AVC video.
        /// </summary>
        public bool HWAIsSupportedByCodec
        {
            get
            {
                if (Is4KProfile(CurrentBaseProfileInfo.GUID, CurrentBaseProfileInfo.ParentGUID))
                {
                    var supportPresenters = EncoderGlobalSettings.SupportedHWAPresenters.ToList();
                    for (int i = supportPresenters.Count - 1; i >= 0; i--)
                    {
                        if (!supportPresenters[i].IsSupport4K)
                        {
                            supportPresenters.RemoveAt(i);
                        }
                    }
                    return supportPresenters.Count > 0;
                }
                else
                {
                    return (int)CurrentBaseProfileInfo.ContainerID.ID == (int)ContainerFormats.BlueRay ||
                        ((int)CurrentBaseProfileInfo.ContainerID.ID == (int)ContainerFormats.AVCHD
                            && ((int)CurrentBaseProfileInfo.VideoFormatID.ID == (int)VideoEncoding.MPEG2 || (int)CurrentBaseProfileInfo.VideoFormatID.ID == (int)VideoEncoding.MPEG4_AVC));
                }
            }
        }

        /// <summary>
        /// Returns a fresh copy on each read, filtered to 4K-capable presenters for 4K profiles, so
        /// callers cannot change the global list through it.
        /// </summary>
        public List<HwaModePresenter> CurrentSupportedHWAPresenters
        {
            get
            {
                List<HwaModePresenter> presenters = EncoderGlobalSettings.SupportedHWAPresenters.ToList();
                if (Is4KProfile(CurrentBaseProfileInfo.GUID, CurrentBaseProfileInfo.ParentGUID))
                {
                    for (int i = presenters.Count - 1; i >= 0; i--)
                    {
                        if (!presenters[i].IsSupport4K)
                        {
                            presenters.RemoveAt(i);
                        }
                    }
                }

                return presenters;
            }
        }

        /// <summary>
        /// Acceleration is offered when a default mode exists and the video format is neither VP9
        /// nor numerically zero.
        /// </summary>
        public bool HWAIsAvailable
        {
            get
            {
                return EncoderGlobalSettings.DefaultHwaMode != HardwareAccelerationMode.Disable
                    && CurrentBaseProfileInfo.VideoFormatID.ID != VideoEncoding.VP9
                    && (uint)(int)CurrentBaseProfileInfo.VideoFormatID.ID != 0;
            }
        }


        /// <summary>
        /// The job shown in the overlay. CloseOverlay confirms its selection or restores it from
        /// the cached job.
        /// </summary>
        public MediaContentJobVM JobViewModel
        {
            get
            {
                return _jobViewModel;
            }
            set
            {
                if (_jobViewModel != value)
                {
                    _jobViewModel = value;
                    ReportPropertyChanged("JobViewModel");
                }
            }
        }


        /// <summary>
        /// Acts only on a real change. The previous device is remembered in _oldDevice as the
        /// fallback for RefreshJobViewModel, the IsSelected flags move to the new device, and the
        /// new device's name is saved in the options for this media type.
        /// </summary>
        public virtual DevicePresenter CurrentDevice
        {
            get
            {
                return Device;
            }
            set
            {
                if (Device != value)
                {
                    using (new NestedUpdater(this))
                    {
                        _oldDevice = Device;

                        if (_oldDevice != null)
                        {
                            _oldDevice.IsSelected = false;
                        }

                        Device = value;

                        if (null != Device)
                        {
                            Device.IsSelected = true;
                        }

                        ReportPropertyChanged("CurrentDevice");

                        if (value != null)
                        {
                            IStorableJobOptions options = RecodeDeviceSelector.GetOptionsInstance(MediaType);
                            
                            // save selected device
                            if (options != null)
                            {
                                options.LastSelectedDeviceName = value.Name;
                            }
                        }                        
                    }
                }
            }
        }        

        /// <summary>
        /// Per media type. The CurrentProfile setter writes it through SetPreselectedProfileGUID
        /// whenever an available profile is selected.
        /// </summary>
        public virtual string PreselectedProfileGUID
        {
            get
            {
                return RecodeDeviceSelector.GetPreselectedProfileGUID(MediaType);
            }
        }


        /// <summary>
        /// Deselects every device except the current one and resets the profiles of every device.
        /// With no current device, or a device without base profiles, the profile is cleared.
        /// </summary>
        public void ResetProfiles(bool takeanyprofile = true)
        {
            string devGuid = (CurrentDevice != null) ? CurrentDevice.GUID : string.Empty;
            foreach (DevicePresenter dev in AllDevices)
            {
                if (dev.GUID != devGuid)
                {
                    dev.IsSelected = false;
                }
                dev.ResetProfiles();
            }

            if (CurrentDevice != null && CurrentDevice.RecodeDevice.BaseProfiles != null)
            {
                string oldGUID = CurrentBaseProfileInfo.GUID;
                // An unavailable but named base profile is added to the current device as a
                // placeholder titled with the localized "Unavailable" text, so it can still be
                // selected and shown.
                if (!CurrentBaseProfileInfo.IsAvailable && !string.IsNullOrEmpty(CurrentBaseProfileInfo.ProfileName))
                {
                    RecodeBaseProfile tempProf = new RecodeBaseProfile(true);
                    // NOTE: GUID, DeviceGUID and ClassProfile need to be copied by this method
                    tempProf.CopyFrom(CurrentBaseProfileInfo, true);
                    tempProf.ProfileName = StringLoader.Load("Unavailable");
                    
                    CurrentDevice.Profiles.Add(new ProfilePresenter(tempProf, CurrentMasterProfileInfo));
                }

                if (CurrentDevice.Profiles.Count > 0)
                {
                    // The lookup order is the base profile's current GUID, then the preselected
                    // GUID for this media type, then the device's own preselected GUID, then the
                    // first profile when takeanyprofile is true.
                    ProfilePresenter presenter = RecodeDeviceSelector.GetProfilePresenterByGUID(CurrentDevice.Profiles, oldGUID);

                    if (presenter == null)
                    {
                        presenter = RecodeDeviceSelector.GetProfilePresenterByGUID(CurrentDevice.Profiles, PreselectedProfileGUID);
                    }
                    if (presenter == null)
                    {
                        presenter = RecodeDeviceSelector.GetProfilePresenterByGUID(CurrentDevice.Profiles, CurrentDevice.RecodeDevice.PreselectedProfileGUID);
                    }

                    ProfilePresenter usedPresenter = presenter != null ? presenter : (takeanyprofile ? CurrentDevice.Profiles[0] : null);
                    // Without the Recode_Mp4_Max_Bitrate_5Mbps grant, a presenter with GUID_MPEG4
                    // is replaced by the presenter found under GUID_MPEG2.
                    if (!LicenseHelper.CheckLimitation(LicenseLimitationId.Recode_Mp4_Max_Bitrate_5Mbps)
                        && usedPresenter != null && GUID_MPEG4 == usedPresenter.ProfileInfo.GUID)
                    {
                        // mpeg4 aac is not allowed
                        // select MPEG2 AAC by guid
                        usedPresenter = RecodeDeviceSelector.GetProfilePresenterByGUID(
                            CurrentDevice.Profiles, GUID_MPEG2); // MPEG2 AAC
                    }

                    CurrentProfile = usedPresenter;
                }
                else
                {
                    CurrentProfile = null;
                }
            }
            else
            {
                CurrentProfile = null;
            }

            ReportPropertyChanged("AllDevices");
        }

        /// <summary>
        /// Zero marks the value as unset, and Initialize then adopts the job's quality. Setting any
        /// value first switches the list to Manual, then pushes the value to every job without a
        /// custom quality.
        /// </summary>
        public double OverallVideoQuality {
            get {
                return _overallVideoQuality;
            }
            set {
                CurrentQuality = OutputSizeTypes.Manual;
                _overallVideoQuality = value;
                foreach (MediaContentJobVM item in JobStack.ActiveJobs.Items)
                {
                    UpdateJobViewModelQuality(item, value);
                }
                ReportPropertyChanged("OverallVideoQuality");
            }
        }

        /// <summary>
        /// Jobs with their own custom quality are left untouched. Other jobs go through
        /// UpdateJobItemQuality.
        /// </summary>
        protected void UpdateJobViewModelQuality(MediaContentJobVM item, double value)
        {
            if (!item.HasCustomVideoQuality)
            {
                UpdateJobItemQuality(item, value);
            }
        }

        /// <summary>
        /// Sets the quality and the manual flag, recomputes the video bitrate on every encoder when
        /// a default encoder exists, and then updates the media source's estimated size.
        /// </summary>
        void UpdateJobItemQuality(MediaContentJobVM item, double value)
        {
            item.CurrentVideoQuality = value;
            item.IsManualSetQuality = true;

            if (item.Encoder != null && item.Encoder.Default != null)
            {
                foreach (IEncoder encoder in item.Encoder.Encoders)
                {
                    EncoderFactory.SetVideoBitrate(encoder, item.CurrentBaseProfileInfo);
                }
            }

            item.ReportPropertyChanged("VideoBitRate");

            if (item.MediaSource != null)
            {
                item.MediaSource.UpdateEstimatedSize();
            }
        }

        /// <summary>
        /// The object-level IDataErrorInfo error is always empty. Validation is only per property.
        /// </summary>
        public string Error {
            get {
                return string.Empty;
            }
        }

        /// <summary>
        /// Only CurrentTargetPath is validated. An empty or invalid path returns the non-empty
        /// "err", which WPF treats as a validation error. Because the getter refills an empty
        /// field, emptiness shows only when the configured path itself is empty.
        /// </summary>
        public virtual string this[string propertyName] {
            get {
                if (propertyName == "CurrentTargetPath" 
                    && ((string.IsNullOrEmpty(this.CurrentTargetPath) || !DefaultPaths.PreCheckPathValid(this.CurrentTargetPath))))
                {
                    return "err";
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// The raw selected device. Writing it directly, as Uninitialize does, skips the IsSelected
        /// and options bookkeeping done by CurrentDevice.
        /// </summary>
        protected DevicePresenter Device;
        private DevicePresenter _oldDevice = null;
        /// <summary>
        /// Snapshot used to restore JobViewModel when the overlay is discarded. It is cleared on
        /// every overlay close and on deactivation.
        /// </summary>
        private RecodeJob _cachedJob = null;
        protected RecodeJobManager JobManager;
        protected MediaContentJobVM _jobViewModel = null;
        private double _importProgress = 0.0;
        private string _importFilesText = null;
        private string _viewModeName = null;

        private ProfilePresenter _currentProfile = null;
        private RecodeBaseProfile _currentMasterProfileInfo = null;
        private JobListState _state = JobListState.Uninitialized;
        protected bool _isImporting = false;
        private string _currentTargetPath = null;
        private ICollectionView _outputQualityModes = null;

        protected double _overallVideoQuality = 0;

        private ICollectionView _outputFitToTargetSizes = null;
        private List<Object> _listOutputFitToTargetSizes = null;
        private System.Timers.Timer _timerUpdateOutputFitToTargetSize = null;
        /// <summary>
        /// Static, so the HWA list's expanded state persists across all instances.
        /// </summary>
        private static bool _isHWAModesListExpanded = false;

        private ICollectionView _outputSplitSizes = null;

        private ICommand _closeOverlayCommand = null;
        private ICommand _startJobCommand = null;
        private ICommand _cancelJobCommand = null;
        private ICommand _editProfileCommand = null;
        private ICommand _browsePathCommand = null;

        private int _updateReferenceCounter;

        /// <summary>
        /// Negative values are ignored. Setting zero runs OnProfileReset every time, even when the
        /// counter was already zero. Example: going from 2 to 1 does nothing, from 1 to 0 runs the
        /// reset, and -1 leaves the counter unchanged.
        /// </summary>
        public int UpdateReferenceCounter
        {
            get
            {
                return _updateReferenceCounter;
            }
            set
            {
                if (value >= 0)
                {
                    _updateReferenceCounter = value;
                    if (_updateReferenceCounter == 0)
                    {
                        OnProfileReset();
                    }
                }
            }
        }
    }
}
