/*
 * File scanner task for a wifi device that waits instead of scanning: its active subtask is a
 * one-second sleep, replaced with null once AirBurnDevice reports that the scan of a matching root
 * folder finished. Static TaskStarted and Aborted events announce the task's root folder to any
 * listener. The constructor subscribes to the static AirBurnDevice.FileScannerFinished event and
 * Dispose unsubscribes, so a task that is never disposed stays referenced by that event.
 */
using System;
using Ellemex.Framework.MediaLibrary;
using Ellemex.FileScannerLib;

namespace Elnolin.Sdk.Helper
{
    public class WifiDeviceFileScannerTask : FileScannerTask
    {
        public static event EventHandler<WifiDeviceFileScannerEventArgs> TaskStarted;

        public static event EventHandler<WifiDeviceFileScannerEventArgs> Aborted;

        public WifiDeviceFileScannerTask(LibraryAdapter libraryAdapter, Drive drive, Uri rootFolder, IFileSystem fileSystem, FileScannerSettings settings)
            : base(libraryAdapter, drive, rootFolder, fileSystem, settings)
        {
            // These checks run after the base constructor has already received the arguments.
            if (drive == null)
            {
                throw new ArgumentNullException("drive");
            }

            if (rootFolder == null)
            {
                throw new ArgumentNullException("rootFolder");
            }

            if (fileSystem == null)
            {
                throw new ArgumentNullException("fileSystem");
            }

            this.RootFolder = rootFolder;
            this.ActiveSubtask = WaitTaskFinish;
            AirBurnDevice.FileScannerFinished += this.AirBurnDevice_FileScannerFinished;
        }

        private void WaitTaskFinish()
        {
            System.Threading.Thread.Sleep(1000);
        }

        private void AirBurnDevice_FileScannerFinished(object sender, WifiDeviceFileScannerEventArgs e)
        {
            // Case-insensitive prefix match on absolute URIs, so a finished scan of a parent
            // folder also ends a task rooted in one of its subfolders.
            if (this.RootFolder.AbsoluteUri.StartsWith(e.RootFolder.AbsoluteUri, StringComparison.OrdinalIgnoreCase))
            {
                // Clearing ActiveSubtask ends the wait; it runs on whichever thread raised the
                // event.
                this.ActiveSubtask = null;
            }
        }

        protected override void OnTaskStarted()
        {
            base.OnTaskStarted();

            if (TaskStarted != null)
            {
                TaskStarted(this, new WifiDeviceFileScannerEventArgs(this.RootFolder));
            }
        }

        public override void Abort()
        {
            // Aborted is raised before the base abort logic runs.
            if (Aborted != null)
            {
                Aborted(this, new WifiDeviceFileScannerEventArgs(this.RootFolder));
            }

            base.Abort();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            AirBurnDevice.FileScannerFinished -= this.AirBurnDevice_FileScannerFinished;
        }
    }
}
