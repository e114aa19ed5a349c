/*
 * Counts down the search back ends still running and, when the last one reports, asks the owning
 * DeviceFinder to queue one search-completed notification.
 */
namespace DesktopClientLib.DeviceFinder
{
    class CompletionListener
    {
        private int miStackCount;
        private object mMutex = new object();
        private DeviceFinder mDeviceFinder;

        public CompletionListener(DeviceFinder finder, int iStackCount)
        {
            miStackCount = iStackCount;
            mDeviceFinder = finder;
        }

        public void OnSearchCompleted()
        {
            bool fire_event = false;
            lock (mMutex)
            {
                -- miStackCount;//thread safe
                if (miStackCount == 0)
                {
                    fire_event = true;
                }
            }

            // The flag is taken under the lock and the finder is called outside it; with a count
            // of 2, only the second call fires.
            if (fire_event && mDeviceFinder != null)
            {
                mDeviceFinder.FireOnSearchCompleted();
            }
        }
    }
}
