/*
 * Shows a shutdown dialog that counts down from 60 seconds and presses OK by itself when it
 * reaches zero. On Loaded it writes the message with the current count and starts a background
 * thread. Each second that thread lowers the count and rewrites the message; at zero it asks the
 * UI thread to set the result and close. On Unloaded a flag is set under a lock, and the thread
 * sees it at the end of its next one-second pass.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Utilities.Common;

namespace BackItUp.Theme.CustomControl
{
    public class ShutdownWindow : CommonDialog
    {
        private bool isCancelCompute = false;
        private int remainingTime = 60;
        public ShutdownWindow(CommonDialogStructure structure) : base(structure)
        {
            Loaded += ShutdownWindow_Loaded;
            Unloaded += ShutdownWindow_Unloaded;
        }

        private void ShutdownWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ComposeMainInfo();
            ComputeElapsedTime();
        }

        private void ShutdownWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            StopComputeElapsedTime();
            Loaded -= ShutdownWindow_Loaded;
            Unloaded -= ShutdownWindow_Unloaded;
        }
        
        private void ComposeMainInfo()
        {
            string tmpMainInfo = @"<div style='text-align:center'>";
            tmpMainInfo += ResourceProvider.LoadString("IDS_SHUTDOWN_TIME");
            tmpMainInfo += "</div>";
            // The resource text must contain [SECONDS]; with remainingTime at 42, for example, it
            // becomes a green span holding 42, centred in a div.
            Structure.MainInfo = tmpMainInfo.Replace("[SECONDS]", "<span style='color:#209747'>" + remainingTime + "</span>");
        }

        private void ComputeElapsedTime()
        {
            Thread thread = new Thread(() =>
            {
                while (true)
                {
                    // The flag is checked only after the sleep and the update, so one more tick
                    // can run after Unloaded before the loop ends.
                    Thread.Sleep(1000);
                    remainingTime--;
                    if (0 == remainingTime)
                    {
                        // Close has to run on the UI thread, so it is queued through the
                        // dispatcher instead of being called from this worker thread.
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
                        {
                            Result.PressedButton = CommonDialogButtonType.OK;
                            Close();
                        }));
                    }
                    else
                    {
                        ComposeMainInfo();
                    }

                    lock (this)
                    {
                        if (isCancelCompute)
                        {
                            break;
                        }
                    }
                }
            });
            // As a background thread it does not keep the process alive if the application exits
            // during the countdown.
            thread.IsBackground = true;
            thread.Start();
        }

        private void StopComputeElapsedTime()
        {
            lock(this)
            {
                isCancelCompute = true;
            }
        }
    }
}
