using System;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using File = Ellemex.Framework.MediaLibrary.File;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Makes the jobs that bring the files of one media kind that the Wi-Fi sync took from a device
    /// into the library open on this thread, and keep them in the device's "WIFISYNC" relation group.
    /// </summary>
    public static class DSQueueCreator
    {
        public const string WifiSyncGroupType = "WIFISYNC";

        /// <summary>
        /// One job for the device and kind. Its only caller (AirBurnDevice) passes null for
        /// <paramref name="otherFiles"/> and <paramref name="options"/> and false for
        /// <paramref name="flag"/>; no file says what they would hold.
        /// </summary>
        public static IList<DSQueueJob> GetJobQueue(string deviceUri, string mediaKind, IList<File> addedFiles, IList<File> otherFiles,
            IList<File> removedFiles, IList<File> modifiedFiles, object options, bool flag)
        {
            return new List<DSQueueJob> { new DSQueueJob(deviceUri, mediaKind, addedFiles, removedFiles, modifiedFiles) };
        }
    }

    /// <summary>
    /// Adds, removes and keeps the files of one device and kind when committed.
    /// </summary>
    public class DSQueueJob
    {
        private readonly string deviceUri;
        private readonly string mediaKind;
        private readonly IList<File> addedFiles;
        private readonly IList<File> removedFiles;
        private readonly IList<File> modifiedFiles;

        public DSQueueJob(string deviceUri, string mediaKind, IList<File> addedFiles, IList<File> removedFiles, IList<File> modifiedFiles)
        {
            this.deviceUri = deviceUri ?? string.Empty;
            this.mediaKind = mediaKind ?? string.Empty;
            this.addedFiles = (addedFiles ?? new List<File>()).Where(file => file != null).ToList();
            this.removedFiles = (removedFiles ?? new List<File>()).Where(file => file != null).ToList();
            this.modifiedFiles = (modifiedFiles ?? new List<File>()).Where(file => file != null).ToList();
        }

        /// <summary>
        /// Deletes the removed files, adds the new ones and saves, in the library open on this
        /// thread; the device's group of the kind then holds the files it kept and the new ones.
        /// </summary>
        public void Commit()
        {
            var entities = Ellemex.Framework.MediaLibrary.MediaLibrary.ActiveContext;
            if (entities == null)
            {
                throw new InvalidOperationException("No media library is open on this thread.");
            }

            var group = entities.FileRelationGroups.FirstOrDefault(item => item.GroupType == DSQueueCreator.WifiSyncGroupType
                && item.Files.Any(file => file.Entity.Drive != null && file.Entity.Drive.DriveName.StartsWith(this.deviceUri, StringComparison.CurrentCultureIgnoreCase))
                && item.Files.Any(file => string.Equals(file.Entity.MediaKind.ToString(), this.mediaKind, StringComparison.OrdinalIgnoreCase)));
            if (group == null)
            {
                group = new FileRelationGroup { GroupType = DSQueueCreator.WifiSyncGroupType };
            }

            foreach (var file in this.removedFiles)
            {
                entities.File.DeleteObject(file);
            }

            foreach (var file in this.addedFiles.Where(file => file.EntityState == System.Data.Entity.EntityState.Detached))
            {
                entities.File.AddObject(file);
            }

            var kept = group.Files.Select(item => item.Entity).Except(this.removedFiles).Concat(this.addedFiles).Concat(this.modifiedFiles).Distinct().ToList();
            group.Files.Clear();
            foreach (var file in kept)
            {
                group.Files.Add(new FileRelation(file));
            }

            if (group.Files.Count == 0)
            {
                entities.FileRelationGroups.DeleteObject(group);
            }
            else
            {
                entities.FileRelationGroups.AddObject(group);
            }

            entities.MediaLibrary.Save(true);
        }
    }
}
