/*
 * Signals a named event tied to this process's id, so the code that shows the splash screen can
 * close it without a window handle.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Ellemex.Framework.Toolkit
{
    public static class SplashScreenCommunication
    {
        /// <summary>
        /// Kept in a static field so the event object stays open while the process runs; a set
        /// auto-reset event stays signaled until a waiter takes it, even a waiter that opens it
        /// later.
        /// </summary>
        private static EventWaitHandle splashScreenEvent;

        /// <summary>
        /// This allows the caller (such as EllemexUpdate) to hide the splash screen
        /// </summary>
        /// <remarks>
        /// This is used to hide the splash screen through an event because we do not have access to the window
        /// </remarks>
        public static void HideSplashScreen()
        {
            try
            {
                // The constructor opens the event, or creates it if none exists, so a missing
                // splash screen normally does not throw; setting an auto-reset event releases
                // exactly one waiter.
                splashScreenEvent = new EventWaitHandle(false, EventResetMode.AutoReset, getEventName());
                splashScreenEvent.Set();
            }
            catch (IOException)
            {
                /* We can safely ignore the exception, no splash screen to hide */
            }
            catch (UnauthorizedAccessException)
            {
                /* We can safely ignore the exception. Either user has insufficent */
                /* privileges to use the event or this assembly was launched from AutoPlay, no splash screen to hide */
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                /* We can safely ignore the exception, no splash screen to hide */
            }
            catch (ArgumentException)
            {
                /* We can safely ignore the exception, no splash screen to hide */
            }
        }

        private static string getEventName()
        {
            using (var currentProc = Process.GetCurrentProcess())
            {
                var pid = currentProc.Id;
                // Example: process id 4321 gives
                // Local\Ellemex.Framework.Bootstrapper.Close.pid:4321; the Local prefix keeps the
                // name within the current session.
                return @"Local\Ellemex.Framework.Bootstrapper.Close.pid:" + pid.ToString(CultureInfo.InvariantCulture);
            }
        }
    }
}
