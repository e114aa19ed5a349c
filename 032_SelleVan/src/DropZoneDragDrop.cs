using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Windows;
using SelleVan.Common;
using SelleVan.EditingUI;

namespace SelleVan
{
    /// <summary>
    /// The start page's drop zone: media files dropped on it (or handed over from outside) start a
    /// new project of the kind the user picks (ProjectTypeSelectionDlg, or the remembered choice)
    /// with those files (the host's DropZoneDropped command).
    /// </summary>
    public class DropZoneDragDrop : IDragDropHandler
    {
        public bool IsDragOver { get; private set; }

        public void OnDragEnter(object sender, DragEventArgs e)
        {
            OnDragOver(sender, e);
        }

        public void OnDragOver(object sender, DragEventArgs e)
        {
            IsDragOver = e.Data.GetDataPresent(DataFormats.FileDrop);
            e.Effects = IsDragOver ? DragDropEffects.Copy : DragDropEffects.None;
            e.Handled = true;
        }

        public void OnDragLeave(object sender, DragEventArgs e)
        {
            IsDragOver = false;
        }

        public void OnDrop(object sender, DragEventArgs e)
        {
            IsDragOver = false;
            var files = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (files != null)
            {
                StartProject(files);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Files handed over from outside (a line-separated list), as if dropped.
        /// </summary>
        public void OpenMediaFilesExternally(string mediaPath)
        {
            if (string.IsNullOrEmpty(mediaPath))
                return;
            StartProject(mediaPath.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries));
        }

        public void Reset()
        {
            IsDragOver = false;
        }

        private static void StartProject(IEnumerable<string> paths)
        {
            var files = new List<string>();
            foreach (var path in paths)
            {
                if (File.Exists(path))
                    files.Add(path);
            }
            if (files.Count == 0)
                return;

            // Unless a choice was remembered, the user picks the kind of project; authoring is
            // offered only when every file is a video.
            DropZoneProjectType type = AppSolution.Configuration.DropZone.DropZoneProjectType;
            if (type == DropZoneProjectType.None)
            {
                var dialog = new ProjectTypeSelectionDlg
                {
                    IsOnlyVideo = files.TrueForAll(f => MimeMapping.GetMimeMapping(f).StartsWith("video/", StringComparison.OrdinalIgnoreCase))
                };
                if (dialog.ShowDialog() != true)
                    return;
                type = dialog.DropZoneProjectType;
            }
            AppSolution.CurrentDropZoneProjectType = type;

            EditingViewSolution.Manager.SetPreAddedFiles(files, string.Empty);
            AppSolution.Configuration.Timeline.LastProjectMode = ProjectMode.DragDrop;
            AMCMethods.CommandHandler(AMCCommandId.DropZoneDropped, IntPtr.Zero, IntPtr.Zero);
        }
    }
}
