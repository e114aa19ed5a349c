/*
 * Provides a lazily created Dispatcher running on its own background MTA thread, and a probe that
 * tests whether a folder accepts new files. CreateDispatcher starts a thread, waits until that
 * thread owns a Dispatcher, and returns it so callers can queue work onto that thread. Exceptions
 * raised while the dispatcher runs work are logged instead of ending its message loop.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Threading;

namespace DorleRex.Helper
{
    public static class ScreenRecorderHelper
    {
        private static Dispatcher licenseCheckDispatcher;
        public static Dispatcher LicenseCheckDispatcher
        {
            get
            {
                // The first read creates the dispatcher thread, and later reads return the same
                // one. A value assigned through the setter is returned as is from then on.
                if (licenseCheckDispatcher == null)
                {
                    licenseCheckDispatcher = CreateDispatcher(nameof(LicenseCheckDispatcher));
                }
                return licenseCheckDispatcher;
            }

            set { licenseCheckDispatcher = value; }
        }

        /// <summary>
        /// 创建线程
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static Dispatcher CreateDispatcher(string name)
        {
            ManualResetEvent reset = new ManualResetEvent(false);
            System.Threading.Thread thread = new System.Threading.Thread(() =>
            {
                // Reading CurrentDispatcher creates this thread's Dispatcher. Once the event is
                // set, Dispatcher.FromThread can find it; without the wait the caller could get
                // null. Work queued before Dispatcher.Run starts waits until the loop runs.
                Dispatcher.CurrentDispatcher.UnhandledException += Dispatcher_UnhandledException;
                Dispatcher.CurrentDispatcher.Invoke(() =>
                {
                    reset.Set();
                });
                try
                {
                    Dispatcher.Run();
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.TraceMessage(ex.ToString());
                    throw ex;
                }
            })
            { Name = name, IsBackground = true };
            thread.SetApartmentState(ApartmentState.MTA);
            thread.Start();
            reset.WaitOne();
            return Dispatcher.FromThread(thread);
        }

        private static void Dispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            MHStackTrace.Instance.TraceMessage(e.ToString());
            // Marking the exception handled keeps Dispatcher.Run looping after it is logged.
            e.Handled = true;
        }

        /// <summary>
        /// 检查是否有写入权限
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static bool CanSaveFile(string filePath)
        {
            string tempFilePath = "";
            // A null, empty or missing folder returns false without touching the disk. Otherwise a
            // file named by a new GUID is created and then deleted, and any exception in either
            // step also yields false.
            if (!string.IsNullOrEmpty(filePath) && Directory.Exists(filePath))
            {
                tempFilePath = filePath + "\\" + Guid.NewGuid().ToString();
                try
                {
                    FileStream fileStream = System.IO.File.Create(tempFilePath);
                    if (fileStream != null)
                    {
                        fileStream.Close();
                        fileStream.Dispose();
                    }
                    File.Delete(tempFilePath);
                    return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }
    }
}
