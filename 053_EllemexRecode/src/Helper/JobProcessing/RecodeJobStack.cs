using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Ellemex.Recode.CommonContracts;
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
        /// Makes a new job of the given kind with the profile preselected for the first device, and
        /// its view model; null when no device has a profile.
        /// </summary>
        public MediaContentJobVM AddStackItem(RecodeJobType jobType, MediaSourceType mediaType, bool deleteSourceWhenNotNeeded)
        {
            var device = JobManager.AllDevices.FirstOrDefault(d => JobManager.GetProfileByGUID(d.PreselectedProfileGUID) != null);
            if (device == null)
            {
                return null;
            }
            var job = new RecodeJob();
            job.MediaType = mediaType;
            job.Device = device;
            job.BaseProfile.CopyFrom(JobManager.GetProfileByGUID(device.PreselectedProfileGUID), true, true);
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
        /// Puts the jobs kept from the last run back on the stack, each container with its jobs,
        /// and starts the job loop.
        /// </summary>
        public void Load()
        {
            if (File.Exists(FilePath))
            {
                foreach (var containerElement in XDocument.Load(FilePath).Root.Elements("Container"))
                {
                    var container = CreateRunnableJobContainer();
                    container.GlobalVideoQuality = containerElement.GetAttribute("GlobalVideoQuality", 0.0);
                    foreach (var jobElement in containerElement.Elements("Job"))
                    {
                        var jobVM = AddStackItem(jobElement.GetEnumAttribute("JobType", RecodeJobType.VideoFileTranscodingJob),
                                                 jobElement.GetEnumAttribute("MediaType", MediaSourceType.VideoFile), false);
                        if (jobVM == null)
                        {
                            continue;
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
                        jobVM.State = RecodeJobState.Pending;
                        jobVM.JobContainer = container;
                        container.Jobs.Add(jobVM);
                    }
                    if (container.Jobs.Count > 0)
                    {
                        Items.Add(container);
                    }
                }
            }
            CurrentMode = JobStackMode.Running;
        }

        /// <summary>
        /// Keeps the jobs of the stack for the next run.
        /// </summary>
        public void Save(bool finalSave)
        {
            var root = new XElement("Jobs",
                Items.Select(container => new XElement("Container",
                    new XAttribute("GlobalVideoQuality", container.GlobalVideoQuality),
                    container.Jobs.Where(jobVM => jobVM.Job != null).Select(jobVM => new XElement("Job",
                        new XAttribute("JobType", jobVM.JobType),
                        new XAttribute("MediaType", jobVM.Job.MediaType),
                        new XAttribute("Title", jobVM.Job.Title ?? ""),
                        new XAttribute("MediaSourcePath", jobVM.Job.MediaSourcePath ?? ""),
                        new XAttribute("TargetPath", jobVM.Job.TargetPath ?? ""),
                        new XAttribute("ProfileGUID", jobVM.Job.BaseProfile.GUID ?? ""))))));
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            root.Save(FilePath);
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
