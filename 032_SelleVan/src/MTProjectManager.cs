using System;
using System.IO;
using SelleVan.Common;

namespace SelleVan
{
    /// <summary>
    /// The hand-over to the motion tracker: its store file in the temp folder
    /// (MotionTrackerOption writes it when a video is opened there). ClearAll removes it at start
    /// and exit so an old hand-over is not picked up.
    /// </summary>
    public class MTProjectManager : SingletonObject<MTProjectManager>
    {
        public void ClearAll()
        {
            string temp = Environment.GetEnvironmentVariable("TEMP");
            if (string.IsNullOrEmpty(temp))
                return;
            string store = Path.Combine(temp, "MotionTracker-Store.option");
            try
            {
                if (File.Exists(store))
                    File.Delete(store);
            }
            catch (IOException ex)
            {
                NVTrace.ExceptionOutput(ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                NVTrace.ExceptionOutput(ex);
            }
        }
    }
}
