using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using System.Xml.Linq;
using Ellemex.License;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.Helper.Serializer;
using Ellemex.Recode.JobManager;
using Ellemex.Recode.Utilities;
using Ellemex.Recode.ViewModels;

namespace Ellemex.Recode.Helper.JobProcessing
{
    /// <summary>
    /// The jobs of the application: the containers that run or wait to run (Items), the jobs being
    /// edited (ActiveJobs) and the devices and profiles they use (JobManager).
    /// </summary>
    public class RecodeJobStack
    {
        public RecodeJobStack()
            : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Ellemex", "Recode", "Jobs.xml"))
        {
        }

        /// <summary>
        /// A stack whose jobs are kept in the given file between runs.
        /// </summary>
        public RecodeJobStack(string filePath)
        {
            FilePath = filePath;
            JobManager = new RecodeJobManager();
            ActiveJobs = new EditableJobs();
            Items = new ObservableCollection<IRunnableJobContainer>();
            CurrentMode = JobStackMode.Idle;
            // A container put on a running stack waits for its turn in the job loop.
            Items.CollectionChanged += (sender, e) => StartNextJob();
        }

        /// <summary>
        /// The task of the job that runs or ran last (null before the first job).
        /// </summary>
        public RecodeTask CurrentTask { get; private set; }

        /// <summary>
        /// The job whose task runs (null when none runs).
        /// </summary>
        public MediaContentJobVM CurrentJob { get; private set; }

        /// <summary>
        /// The job loop: while the stack runs and no task runs, the first job that waits (pending,
        /// or marked running by its list) gets its task and is started: a file job is transcoded, a
        /// DVD job ripped. When the task ends, its job leaves the stack and the next one starts.
        /// </summary>
        public RecodeTask StartNextJob()
        {
            RecodeTask task = null;
            MediaContentJobVM next = null;
            lock (Items)
            {
                // A task runs, or its end waits for the UI thread (its job still marked running): no other start.
                if (CurrentMode != JobStackMode.Running || CurrentTask != null)
                {
                    return null;
                }
                foreach (var jobVM in Items.ToArray().SelectMany(container => container.Jobs).OfType<MediaContentJobVM>()
                                           .Where(job => job.State == RecodeJobState.Pending || job.State == RecodeJobState.Running))
                {
                    task = CreateTask(jobVM);
                    if (task == null)
                    {
                        continue;
                    }
                    jobVM.State = RecodeJobState.Running;
                    // The current task from here on (idle until it starts), so no other call starts a job.
                    CurrentTask = task;
                    CurrentJob = jobVM;
                    next = jobVM;
                    break;
                }
            }
            // Started outside the lock: a task's Start waits for its worker, which may end the task before it lets
            // Start return.
            if (task != null)
            {
                StartTask(task, next);
            }
            return task;
        }

        public string FilePath { get; private set; }

        public RecodeJobManager JobManager { get; private set; }

        public EditableJobs ActiveJobs { get; private set; }

        public ObservableCollection<IRunnableJobContainer> Items { get; private set; }

        public JobStackMode CurrentMode { get; set; }

        /// <summary>
        /// Whether the devices and profiles were loaded; without them no job can be made.
        /// </summary>
        public bool IsInitOk
        {
            get { return JobManager.AllDevices.Any(); }
        }

        /// <summary>
        /// Takes a job off the stack: out of the editable jobs and out of its container; a
        /// container left without jobs is removed (and disposed when asked).
        /// </summary>
        public void DeleteStackItem(JobVMBase job, bool askConfirmation = true, bool dispose = false)
        {
            ActiveJobs.Remove(job);
            var container = job.JobContainer;
            if (container != null)
            {
                container.Jobs.Remove(job);
                job.JobContainer = null;
                if (container.Jobs.Count == 0)
                {
                    RemoveContainer(container, dispose);
                }
            }
            if (dispose)
            {
                job.Dispose();
            }
        }

        public IRunnableJobContainer CreateRunnableJobContainer()
        {
            return new RunnableJobContainer(this);
        }

        /// <summary>
        /// Makes a new job of the given kind with the default device of its media type and that device's
        /// preselected profile, and its view model; null when that device has no profile.
        /// </summary>
        public MediaContentJobVM AddStackItem(RecodeJobType jobType, MediaSourceType mediaType, bool deleteSourceWhenNotNeeded,
                                              IEnumerable<ProfileSubtitleAttributes> subtitles = null)
        {
            var device = RecodeDeviceSelector.GetDefaultDevice(JobManager, mediaType);
            var profile = device == null ? null : JobManager.GetProfileByGUID(device.PreselectedProfileGUID);
            if (profile == null)
            {
                return null;
            }
            var job = new RecodeJob();
            job.MediaType = mediaType;
            job.Device = device;
            job.BaseProfile.CopyFrom(profile, true, true);
            // A kept job's subtitle files, from which the job's view model makes its subtitle items.
            if (subtitles != null)
            {
                job.JobSubtitles.AddRange(subtitles);
            }
            switch (jobType)
            {
                case RecodeJobType.VideoFileTranscodingJob:
                    return new TranscodeVideoJobVM(job);
                case RecodeJobType.AudioFileTranscodingJob:
                    return new TranscodeAudioJobVM(job);
                default:
                    return new RipDvdJobVM(job, jobType);
            }
        }

        /// <summary>
        /// Opens a job for editing at the given place of the edited jobs (-1: at the end).
        /// </summary>
        public void EditStackItem(JobVMBase job, int insertIndex)
        {
            ActiveJobs.Add(job, insertIndex);
        }

        /// <summary>
        /// Puts the jobs kept from the last run back on the stack, each container with its jobs (a
        /// merged job with the jobs merged into it), each job that its licence limitation allows
        /// with its profile, its item entries, its subtitle files and its source and encoder again, and starts the job
        /// loop.
        /// </summary>
        public void Load()
        {
            if (File.Exists(FilePath))
            {
                foreach (var containerElement in XDocument.Load(FilePath).Root.Elements("Container"))
                {
                    var container = CreateRunnableJobContainer();
                    foreach (var jobElement in containerElement.Elements("Job"))
                    {
                        // A kept job, whose import consumed the licence limitation of its media (HomeVM.ImportMedia),
                        // is put back only while the licence allows it.
                        var mediaType = jobElement.GetEnumAttribute("MediaType", MediaSourceType.VideoFile);
                        if (!LicenseHelper.CheckLimitation(mediaType == MediaSourceType.DvdDisc ? LicenseLimitationId.DvdRipping
                                                           : mediaType == MediaSourceType.BDDisc ? LicenseLimitationId.BDVideoRipping
                                                           : mediaType == MediaSourceType.AVCHD ? LicenseLimitationId.AVCHDRipping
                                                           : LicenseLimitationId.MediaFileRipping))
                        {
                            continue;
                        }
                        var jobVM = LoadJob(jobElement);
                        if (jobVM == null)
                        {
                            continue;
                        }
                        // A merged job is its own container, the other files its embedded jobs, as the file list merges them.
                        var embeddedJobs = jobElement.Elements("Job").Select(LoadJob).Where(embeddedJob => embeddedJob != null).ToList();
                        if (embeddedJobs.Count > 0)
                        {
                            container = jobVM;
                            jobVM.IsMerged = true;
                            jobVM.EmbeddedJobs = embeddedJobs.ToList<JobVMBase>();
                            foreach (var embeddedJob in embeddedJobs)
                            {
                                embeddedJob.IsMerged = true;
                                embeddedJob.ParentJob = jobVM;
                                embeddedJob.JobContainer = jobVM;
                            }
                        }
                        jobVM.JobContainer = container;
                        if (container != jobVM)
                        {
                            container.Jobs.Add(jobVM);
                        }
                    }
                    container.GlobalVideoQuality = containerElement.GetAttribute("GlobalVideoQuality", 0.0);
                    if (container.Jobs.Count > 0)
                    {
                        Items.Add(container);
                    }
                }
            }
            CurrentMode = JobStackMode.Running;
            StartNextJob();
        }

        /// <summary>
        /// A kept job made again, pending: its profile (the preset it was made from, its own
        /// settings over it), its subtitle files, its item entries, and its source and encoder again (none when they
        /// can't be made, as for an import that fails); null when no device has a profile.
        /// </summary>
        private MediaContentJobVM LoadJob(XElement jobElement)
        {
            var jobVM = AddStackItem(jobElement.GetEnumAttribute("JobType", RecodeJobType.VideoFileTranscodingJob),
                                     jobElement.GetEnumAttribute("MediaType", MediaSourceType.VideoFile), false,
                                     jobElement.Elements("Subtitle").Select(LoadSubtitle));
            if (jobVM == null)
            {
                return null;
            }
            var job = jobVM.Job;
            job.Title = jobElement.GetAttribute<string>("Title", null);
            job.MediaSourcePath = jobElement.GetAttribute<string>("MediaSourcePath", null);
            job.TargetPath = jobElement.GetAttribute<string>("TargetPath", null);
            var profile = JobManager.GetProfileByGUID(jobElement.GetAttribute<string>("ProfileGUID", null));
            if (profile != null)
            {
                job.Device = JobManager.AllDevices.FirstOrDefault(d => d.GUID == profile.DeviceGUID) ?? job.Device;
                job.BaseProfile.CopyFrom(profile, true, true);
            }
            // A job kept by an earlier Save, without its profile's settings, keeps the preset's.
            var profileElement = jobElement.Element("Profile");
            if (profileElement != null)
            {
                RecodeJobManager.ReadSettings(profileElement, job.BaseProfile);
            }
            foreach (var itemElement in jobElement.Elements("Item"))
            {
                job.AddJobMediaSourceItem(JobMediaSourceItem.XmlDeserialize(itemElement));
            }
            // A file job's source as its import gives it, its item entries then read back onto the source; a DVD job's
            // source rebuilt from its path with its item entries; then the encoder made from the profile, so that it
            // sees the restored items.
            try
            {
                var fileJobVM = jobVM as TranscodeFileJobVM;
                if (fileJobVM != null)
                {
                    new FileImportTask(1.0, fileJobVM).StartBlocking();
                    MediaSourceItemSerializer.Read(jobVM.MediaSource, job);
                }
                else if (jobVM.JobType == RecodeJobType.DiscRippingJob)
                {
                    jobVM.MediaSource = PttDvdMediaSourceFactory.CreateFromJob(jobVM);
                }
                if (jobVM.MediaSource != null)
                {
                    jobVM.UpdateEncoder(jobVM.CurrentBaseProfileInfo);
                }
            }
            catch (Exception)
            {
                jobVM.MediaSource = null;
            }
            jobVM.State = RecodeJobState.Pending;
            return jobVM;
        }

        /// <summary>
        /// Keeps the jobs of the stack for the next run: each with its profile's settings, its
        /// item entries, its subtitle files and the jobs merged into it.
        /// </summary>
        public void Save(bool finalSave)
        {
            var root = new XElement("Jobs",
                Items.Select(container => new XElement("Container",
                    new XAttribute("GlobalVideoQuality", container.GlobalVideoQuality),
                    container.Jobs.Where(jobVM => jobVM.Job != null).Select(SaveJob))));
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            root.Save(FilePath);
        }

        private static XElement SaveJob(JobVMBase jobVM)
        {
            return new XElement("Job",
                new XAttribute("JobType", jobVM.JobType),
                new XAttribute("MediaType", jobVM.Job.MediaType),
                new XAttribute("Title", jobVM.Job.Title ?? ""),
                new XAttribute("MediaSourcePath", jobVM.Job.MediaSourcePath ?? ""),
                new XAttribute("TargetPath", jobVM.Job.TargetPath ?? ""),
                new XAttribute("ProfileGUID", jobVM.Job.BaseProfile.GUID ?? ""),
                RecodeJobManager.WriteProfile(jobVM.Job.BaseProfile),
                jobVM.Job.AllJobMediaSourceItems.Select(item => item.XmlSerialize("Item")),
                jobVM.Job.JobSubtitles.Select(SaveSubtitle),
                jobVM.EmbeddedJobs == null ? null : jobVM.EmbeddedJobs.Select(SaveJob));
        }

        private static XElement SaveSubtitle(ProfileSubtitleAttributes subtitle)
        {
            return new XElement("Subtitle",
                new XAttribute("Path", subtitle.Path ?? ""),
                new XAttribute("Index", subtitle.Index),
                new XAttribute("CombineIndex", subtitle.CombineIndex),
                new XAttribute("SubtitleTagIndex", subtitle.SubtitleTagIndex),
                new XAttribute("IsForceSubtitle", subtitle.IsForceSubtitle),
                new XAttribute("DelayEnable", subtitle.DelayEnable),
                new XAttribute("Delay", subtitle.Delay),
                new XAttribute("FramerateEnable", subtitle.FramerateEnable),
                new XAttribute("SourceFramerate", subtitle.SourceFramerate),
                new XAttribute("OldFramerateIndex", subtitle.OldFramerateIndex));
        }

        private static ProfileSubtitleAttributes LoadSubtitle(XElement subtitleElement)
        {
            return new ProfileSubtitleAttributes(subtitleElement.GetAttribute("Index", 0), subtitleElement.GetAttribute("Path", ""),
                                                 subtitleElement.GetAttribute("CombineIndex", 0))
            {
                SubtitleTagIndex = subtitleElement.GetAttribute("SubtitleTagIndex", 0),
                IsForceSubtitle = subtitleElement.GetAttribute("IsForceSubtitle", false),
                DelayEnable = subtitleElement.GetAttribute("DelayEnable", false),
                Delay = subtitleElement.GetAttribute("Delay", 0),
                FramerateEnable = subtitleElement.GetAttribute("FramerateEnable", false),
                SourceFramerate = subtitleElement.GetAttribute("SourceFramerate", -1.0),
                OldFramerateIndex = subtitleElement.GetAttribute("OldFramerateIndex", -1)
            };
        }

        private static bool IsActive(TaskState state)
        {
            return state == TaskState.Idle || state == TaskState.Running || state == TaskState.Paused;
        }

        /// <summary>
        /// The task for a job: its media must be imported (a file job's source a file, a DVD job's
        /// a DVD); null when it can't run.
        /// </summary>
        private static RecodeTask CreateTask(MediaContentJobVM jobVM)
        {
            if ((jobVM.JobType == RecodeJobType.VideoFileTranscodingJob || jobVM.JobType == RecodeJobType.AudioFileTranscodingJob)
                && jobVM.MediaSource is PttFileMediaSource)
            {
                return new FileTranscodingTask(1.0, jobVM);
            }
            if (jobVM.JobType == RecodeJobType.DiscRippingJob && jobVM.MediaSource is PttDvdMediaSource)
            {
                return new DVDRipTask(1.0, jobVM);
            }
            return null;
        }

        /// <summary>
        /// Runs a task of the job. When it ends, its unfinished output is removed; then (on the UI
        /// thread) a DVD rip that succeeded and whose target is the disc goes on with the burn of what
        /// it wrote; otherwise the job is done.
        /// </summary>
        private void StartTask(RecodeTask task, MediaContentJobVM jobVM)
        {
            CurrentTask = task;
            task.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "TaskState" && !IsActive(task.TaskState))
                {
                    // An aborted or failed task's unfinished output, which the task names, is removed.
                    if ((task.TaskState == TaskState.Aborted || task.TaskState == TaskState.Failed) && !string.IsNullOrEmpty(jobVM.Job.CleanUpTargetPath))
                    {
                        try
                        {
                            File.Delete(jobVM.Job.CleanUpTargetPath);
                        }
                        catch (Exception)
                        {
                            // A file that can't be removed stays.
                        }
                    }
                    // A task ends on its worker thread; the stack's jobs, which the views show, change on the UI thread.
                    jobVM.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        RecodeTask burnTask = task is DVDRipTask && task.TaskState == TaskState.Done ? CreateBurnTask(jobVM) : null;
                        if (burnTask != null)
                        {
                            StartTask(burnTask, jobVM);
                        }
                        else
                        {
                            OnTaskEnded(jobVM);
                        }
                    }));
                }
            };
            task.Start();
        }

        /// <summary>
        /// The burn of a ripped job whose target is the disc: the folder the rip wrote (the DVD
        /// structure's root when the files lie in VIDEO_TS), the job's copies on its recorder;
        /// null for any other target or when the rip produced nothing.
        /// </summary>
        internal static RecodeTask CreateBurnTask(MediaContentJobVM jobVM)
        {
            var job = jobVM.Job;
            if (job.BaseProfile.TargetTypeID.ID != CommonContracts.Encoding.TargetType.BurnToDisc
                || job.ProducedFiles == null || job.ProducedFiles.Length == 0)
            {
                return null;
            }
            string folder = Path.GetDirectoryName(job.ProducedFiles[0]);
            if (string.Equals(Path.GetFileName(folder), "VIDEO_TS", StringComparison.OrdinalIgnoreCase))
            {
                folder = Path.GetDirectoryName(folder);
            }
            return new DVDBurnTask(jobVM, 1.0, folder, job.Copies, job);
        }

        private void OnTaskEnded(MediaContentJobVM jobVM)
        {
            lock (Items)
            {
                CurrentTask = null;
                CurrentJob = null;
                DeleteStackItem(jobVM, false);
            }
            // The ended job is no longer kept for the next run; one stopped as the program ends is.
            if (CurrentMode != JobStackMode.Terminating)
            {
                Save(false);
            }
            StartNextJob();
        }

        public void RemoveContainer(IRunnableJobContainer container, bool dispose)
        {
            Items.Remove(container);
            if (dispose)
            {
                container.Dispose();
            }
        }

        /// <summary>
        /// Stops every container that still runs; the stack then only ends.
        /// </summary>
        public void DoFinalize()
        {
            CurrentMode = JobStackMode.Terminating;
            foreach (var container in Items.ToArray())
            {
                container.Stop(false);
            }
        }
    }
}
