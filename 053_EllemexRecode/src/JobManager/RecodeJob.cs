using System;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Helper;

namespace Ellemex.Recode.JobManager
{
    /// <summary>
    /// A job of the job stack: what is converted (source, its kind, the per-item choices), how
    /// (profile, device) and where to (target path, disc recorder, copies), and what it produced.
    /// </summary>
    public class RecodeJob
    {
        private readonly Dictionary<string, JobMediaSourceItem> _mediaSourceItems = new Dictionary<string, JobMediaSourceItem>();
        private string _targetPath;

        public RecodeJob()
        {
            GUID = Guid.NewGuid().ToString();
            BaseProfile = new RecodeBaseProfile(true);
            JobSubtitles = new List<ProfileSubtitleAttributes>();
            Copies = 1;
        }

        public string GUID { get; private set; }

        public string Title { get; set; }

        public string MediaSourcePath { get; set; }

        public MediaSourceType MediaType { get; set; }

        /// <summary>
        /// The id of the imported medium; empty while the source was not imported.
        /// </summary>
        public string UniqueMediaID { get; set; }

        public string DiscName { get; set; }

        public RecodeBaseProfile BaseProfile { get; private set; }

        public RecodeDevice Device { get; set; }

        /// <summary>
        /// Where the job writes; until set, the name of its source (the job list moves it into its folder, and the
        /// task adds the container's extension): a file's without the extension, a disc folder's, and a disc at a
        /// drive's root its volume label, as the DVD source names itself; without a label, the name that
        /// PttDvdMediaSourceFactory leaves the disc then, the DVD source's own "DVD".
        /// </summary>
        public string TargetPath
        {
            get
            {
                if (_targetPath != null || string.IsNullOrEmpty(MediaSourcePath))
                {
                    return _targetPath;
                }
                var folder = new System.IO.DirectoryInfo(MediaSourcePath);
                if (!folder.Exists || folder.Parent != null)
                {
                    return !folder.Exists ? System.IO.Path.GetFileNameWithoutExtension(MediaSourcePath) : folder.Name;
                }
                var volumeLabel = new System.IO.DriveInfo(folder.Name).VolumeLabel;
                return string.IsNullOrEmpty(volumeLabel) ? "DVD" : volumeLabel;
            }
            set { _targetPath = value; }
        }

        /// <summary>
        /// A path the job removes when it is cancelled or fails.
        /// </summary>
        public string CleanUpTargetPath { get; set; }

        public string RecoderID { get; set; }

        public int RecorderSpeed { get; set; }

        public int Copies { get; set; }

        public string[] ProducedFiles { get; set; }

        public List<ProfileSubtitleAttributes> JobSubtitles { get; private set; }

        public IEnumerable<JobMediaSourceItem> AllJobMediaSourceItems
        {
            get { return _mediaSourceItems.Values; }
        }

        public JobMediaSourceItem GetJobMediaSourceItem(string uniqueId)
        {
            JobMediaSourceItem item;
            return uniqueId != null && _mediaSourceItems.TryGetValue(uniqueId, out item) ? item : null;
        }

        public void AddJobMediaSourceItem(JobMediaSourceItem item)
        {
            _mediaSourceItems[item.UniqueId] = item;
        }

        /// <summary>
        /// Takes every setting of another job (its id aside).
        /// </summary>
        public void CopyFrom(RecodeJob other)
        {
            if (other == null)
            {
                return;
            }
            Title = other.Title;
            MediaSourcePath = other.MediaSourcePath;
            MediaType = other.MediaType;
            UniqueMediaID = other.UniqueMediaID;
            DiscName = other.DiscName;
            BaseProfile.CopyFrom(other.BaseProfile, true, true);
            Device = other.Device;
            TargetPath = other.TargetPath;
            CleanUpTargetPath = other.CleanUpTargetPath;
            RecoderID = other.RecoderID;
            RecorderSpeed = other.RecorderSpeed;
            Copies = other.Copies;
            ProducedFiles = other.ProducedFiles == null ? null : (string[])other.ProducedFiles.Clone();
            JobSubtitles = other.JobSubtitles.Select(subtitle => subtitle.Clone()).ToList();
            _mediaSourceItems.Clear();
            foreach (var item in other._mediaSourceItems.Values)
            {
                AddJobMediaSourceItem(item.Clone());
            }
        }
    }
}
