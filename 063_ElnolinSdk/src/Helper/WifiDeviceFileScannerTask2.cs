/*
 * Runs a file scanner task that stays busy until a WebDAV scan for its root folder reports
 * finished. The constructor sets ActiveSubtask to a one-second sleep and subscribes to the static
 * WebdavDevice.FileScannerFinished event; a matching event clears ActiveSubtask. Starting and
 * aborting are announced through static events that carry the root folder. Dispose must run to
 * detach the instance from the static event.
 */
#define CODE_ANALYSIS

using Ellemex.FileScannerLib;
using Ellemex.Framework.MediaLibrary;
using System;
using System.Threading;

namespace Elnolin.Sdk.Helper
{
  public class WifiDeviceFileScannerTask2 : FileScannerTask
  {
    public WifiDeviceFileScannerTask2(LibraryAdapter libraryAdapter, Drive drive, Uri rootFolder, IFileSystem fileSystem, FileScannerSettings settings) : base(libraryAdapter, drive, rootFolder, fileSystem, settings)
    {
      // The base constructor has already run with these arguments before these checks;
      // libraryAdapter and settings are not checked here.
      if (drive == null)
          throw new ArgumentNullException(nameof (drive));
          if ((object) rootFolder == null)
          throw new ArgumentNullException(nameof (rootFolder));
          if (fileSystem == null)
          throw new ArgumentNullException(nameof (fileSystem));
      this.RootFolder = rootFolder;
      // Each call of this subtask only sleeps for 1000 ms, and the subtask stays set until
      // WebdavDevice_FileScannerFinished sets it to null.
      this.ActiveSubtask = new Action(this.WaitTaskFinish);
      // Subscribes to a static event; Dispose removes the handler.
      WebdavDevice.FileScannerFinished += new EventHandler<WifiDeviceFileScannerEventArgs>(this.WebdavDevice_FileScannerFinished);
    }

    public static event EventHandler<WifiDeviceFileScannerEventArgs> TaskStarted;

    public static event EventHandler<WifiDeviceFileScannerEventArgs> Aborted;

    private void WaitTaskFinish() => Thread.Sleep(1000);

    private void WebdavDevice_FileScannerFinished(
      object sender,
      WifiDeviceFileScannerEventArgs e)
    {
      if (!this.RootFolder.AbsoluteUri.StartsWith(e.RootFolder.AbsoluteUri, StringComparison.OrdinalIgnoreCase))
        return;
      this.ActiveSubtask = null;
    }

    protected override void OnTaskStarted()
    {
      base.OnTaskStarted();
      if (WifiDeviceFileScannerTask2.TaskStarted == null)
        return;
      WifiDeviceFileScannerTask2.TaskStarted(this, new WifiDeviceFileScannerEventArgs(this.RootFolder));
    }

    public override void Abort()
    {
      if (WifiDeviceFileScannerTask2.Aborted != null)
        WifiDeviceFileScannerTask2.Aborted(this, new WifiDeviceFileScannerEventArgs(this.RootFolder));
      base.Abort();
    }

    protected override void Dispose(bool disposing)
    {
      // Removing a newly built delegate works because delegates compare equal by target and
      // method; without this the static event keeps the task reachable.
      WebdavDevice.FileScannerFinished -= new EventHandler<WifiDeviceFileScannerEventArgs>(this.WebdavDevice_FileScannerFinished);
      base.Dispose(disposing);
    }
  }
}
