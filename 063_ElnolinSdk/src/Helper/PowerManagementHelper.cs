/*
 * Keeps the system from sleeping or locking while library tasks run, through one shared
 * PowerManagement object guarded by a lock. SetPowerManagementMode creates the object if it is
 * absent. AttachPowerManagement subscribes, on the application dispatcher, to task completion in
 * both the device and the local library. Each completion releases the object only when both task
 * schedulers report a count of zero.
 */
using System;
using System.Windows;
using Ellemex.Framework.SmmBasics;
using Ellemex.Library.Helper;
using static Ellemex.MediaLibrary.MediaLibraries;

namespace Elnolin.Sdk.Helper
{
    public sealed class PowerManagementHelper
    {
        private PowerManagementHelper() { }

        private static PowerManagement powerManagement = null;

        private static readonly object powerManagementSync = new object();

        public static void SetPowerManagementMode()
        {
            lock (PowerManagementHelper.powerManagementSync)
            {
                if (PowerManagementHelper.powerManagement == null)
                {
                    // Creating only when null makes repeated calls harmless and keeps a single
                    // object.
                    PowerManagementHelper.powerManagement = new PowerManagement(
                        PowerManagementModes.DontSleep |
                        PowerManagementModes.NoLockComputer |
                        PowerManagementModes.NoSystemSleep);
                }
            }
        }

        private static void UnsetPowerManagementMode()
        {
            // Example: a completion while the other scheduler still holds one task keeps the mode
            // on; only a completion that leaves both counts at zero releases it.
            if (DeviceLibrary.TaskScheduler.Count.Equals(0) && LocalLibrary.TaskScheduler.Count.Equals(0))
            {
                lock (PowerManagementHelper.powerManagementSync)
                {
                    if (PowerManagementHelper.powerManagement != null)
                    {
                        // Disposing and nulling lets a later SetPowerManagementMode create a fresh
                        // object.
                        PowerManagementHelper.powerManagement.Dispose();
                        PowerManagementHelper.powerManagement = null;
                    }
                }
            }
        }

        public static void AttachPowerManagement()
        {
            // The subscription is queued on the UI dispatcher and happens after this call returns;
            // each call subscribes the handlers again.
            Application.Current.Dispatcher.BeginInvoke(new Action(
                    delegate
                    {
                        DeviceLibrary.TaskScheduler.TaskCompleted += DeviceTaskScheduler_TaskCompleted;
                        LocalLibrary.TaskScheduler.TaskCompleted += LocalTaskScheduler_TaskCompleted;
                    }));
        }

        private static void LocalTaskScheduler_TaskCompleted(object sender, TaskCompletedEventArgs e)
        {
            PowerManagementHelper.UnsetPowerManagementMode();
        }

        private static void DeviceTaskScheduler_TaskCompleted(object sender, TaskCompletedEventArgs e)
        {
            PowerManagementHelper.UnsetPowerManagementMode();
        }
    }
}
