/*
 * Sends a product-type custom value through GAnalyticsHelper roughly once per 30 days and records
 * the send time in the GALastDataCollectTime setting. StartCollection decides whether a send is
 * due. On first run it sends at once; otherwise it arms a ten-second background DispatcherTimer
 * whose callback starts a worker thread to do the send. StopCollection cancels whichever of the
 * timer or worker is pending.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Ellemex.Duplicate.Helper;
using Ellemex.Duplicate.Properties;
using Ellemex.DuplicateManager;


namespace Ellemex.Duplicate.Helper
{
    class UserDataHelper
    {
        private static UserDataHelper instance;

        public static UserDataHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UserDataHelper();
                }
                return instance;
            }
        }
        
        private Thread _thread = null;
        private DispatcherTimer _timer = null;
        private long refStartup = 0;

        public void StartCollection()
        {
            if (!GAnalyticsHelper.CanCollectData)
            {
                return;
            }
            DateTime dt = DateTime.Now;
            // If reading the setting throws, the time is overwritten with now and saved. That
            // makes the value non-empty and recent, so the 30-day check below then returns.
            try
            {
                Trace.TraceInformation(Properties.Settings.Default.GALastDataCollectTime);
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
                Properties.Settings.Default.GALastDataCollectTime = DateTime.Now.ToString(CultureInfo.InvariantCulture);
                UserConfigValidation.SafeSave();
            }
            // An empty value means first run. The value is sent at once on the calling thread, and
            // the timestamp is written again after the try so a failed send still records the
            // time.
            if (string.IsNullOrEmpty(Settings.Default.GALastDataCollectTime))
            {
                try
                {
                    var productName = "Ellemex DuplicateManager Photo";
                    GAnalyticsHelper.TrackCustomData(CustomDimension.ProductType, productName);
                    Settings.Default.GALastDataCollectTime = DateTime.Now.ToString(CultureInfo.InvariantCulture);
                    UserConfigValidation.SafeSave();
                }
                catch (Exception e)
                {
                    Trace.TraceWarning("Get product name failed:" + e.Message);
                }
                Settings.Default.GALastDataCollectTime = DateTime.Now.ToString(CultureInfo.InvariantCulture);
                UserConfigValidation.SafeSave();
                return;
            }
            else if (DateTime.TryParse(Settings.Default.GALastDataCollectTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
            {
                if (DateTime.Now - TimeSpan.FromDays(30) < dt)
                   return;
            }
            // Only the first due call in the process creates a timer. StopCollection never resets
            // the counter, so later calls never schedule again.
            if (Interlocked.Increment(ref refStartup) == 1)
            {
                // The timer runs on Application.Current's dispatcher, so the callback executes on
                // the UI thread, and Application.Current must be set.
                _timer = new DispatcherTimer(TimeSpan.FromSeconds(10), DispatcherPriority.Background, Timer_Callback, Application.Current.Dispatcher);
                _timer.Start();
            }
        }

        /// <summary>
        /// Stopping and clearing the timer makes it fire once, and the _thread check keeps a second
        /// worker from starting.
        /// </summary>
        private void Timer_Callback(object sender, EventArgs e)
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer = null;
            }
            if (_thread == null)
            {
                _thread = new System.Threading.Thread(DataCollectionThread);
                _thread.Start();
            }
        }

        public void StopCollection()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer = null;
            }
            if (_thread != null)
            {
                _thread.Abort();
                _thread = null;
            }
        }

        /// <summary>
        /// Runs on the worker thread. If the send throws, the timestamp is not updated and the
        /// failure is only logged as a warning.
        /// </summary>
        private void DataCollectionThread()
        {
            try
            {
                var productName = "Ellemex DuplicateManager Photo";
                GAnalyticsHelper.TrackCustomData(CustomDimension.ProductType, productName);
                Settings.Default.GALastDataCollectTime = DateTime.Now.ToString(CultureInfo.InvariantCulture);
                UserConfigValidation.SafeSave();
            }
            catch (Exception e)
            {
                Trace.TraceWarning("Get product name failed:" + e.Message);
            }
           
        }
    }
}
