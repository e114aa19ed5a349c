/*
 * Schedules a usage report at most once per 30 days. StartCollection checks analytics consent and
 * the stored last-collect time, then starts a 10-second background DispatcherTimer on the
 * application dispatcher. Its single tick starts a worker thread that reads the licensed product
 * name, passes it to the analytics helper and then resets the user-data config. StopCollection
 * cancels a pending timer or aborts a running worker.
 */
using System;
using System.Threading;
using System.Windows;
using Ellemex.License;

namespace SelleVan.Common
{
    public class UserDataHelper
    {
        private Thread _thread;
        private System.Windows.Threading.DispatcherTimer _timer;

        public UserDataHelper()
        {
            
        }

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

        /// <summary>
        /// Counts calls that pass the checks, and only the first (value 1) creates the timer; it is
        /// never decremented, so later calls in the same process start nothing, even after
        /// StopCollection.
        /// </summary>
        private long refStartup = 0;
        public void StartCollection()
        {
            try
            {
                if(!GAnalyticsHelper.Instance.CanCollectData)
                {
                    return;
                }

                // Reading the stored date works as a probe: if access throws, the date is reset to
                // MinValue, which lets the 30-day check below pass.
                try
                {
                    System.Diagnostics.Trace.TraceInformation(AppSolution.UserDataConfig.UserData.LastDataCollectTime.ToShortDateString());
                }
                catch (Exception)
                {

                    AppSolution.UserDataConfig.UserData.LastDataCollectTime = DateTime.MinValue;
                }

                // Example: a last collection 10 days ago is later than now minus 30 days, so this
                // returns; one 40 days ago falls through and collection is scheduled.
                if(DateTime.Now - TimeSpan.FromDays(30) < AppSolution.UserDataConfig.UserData.LastDataCollectTime)
                {
                    return;
                }

                if (Interlocked.Increment(ref refStartup) == 1)
                {
                    _timer = new System.Windows.Threading.DispatcherTimer(TimeSpan.FromSeconds(10),
                        System.Windows.Threading.DispatcherPriority.Background, Timer_Callback, Application.Current.Dispatcher);
                    _timer.Start();
                }
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }
        }

        void Timer_Callback(object sender, EventArgs e)
        {
            if(null != _timer)
            {
                // Stopping and clearing the timer makes it fire once, and the null check on
                // _thread below keeps a repeated tick from starting a second worker.
                _timer.Stop();
                _timer = null;
            }

            if (_thread == null)
            {
                _thread = new Thread(new ThreadStart(DataCollectionThread));
                _thread.Start();
            }
        }

        public void StopCollection()
        {
            if (null != _timer)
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

        private void DataCollectionThread()
        {
            IApplicationLicense AppLicense = null;

            try
            {
                AppLicense = Global.CheckAndInitLicense(App.EllemexAppId);
                if (AppLicense != null)
                {
                    string editionName = AppLicense.GetProductName();
                    GAnalyticsHelper.Instance.TrackCustomData(editionName);
                }
            }
            catch (Exception ex)
            {
                // On failure the license object, if one was obtained, is disposed before the
                // exception is traced.
                if (AppLicense != null)
                {
                    ((IDisposable)AppLicense).Dispose();
                    AppLicense = null;
                }
                NVTrace.ExceptionOutput(ex);
            }

            // Runs after both success and failure, since the catch does not return.
            AppSolution.UserDataConfig.Reset();
        }
    }
}
