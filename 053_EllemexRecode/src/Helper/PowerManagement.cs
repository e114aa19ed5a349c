/*
 * Raises SystemSuspending when the system goes into suspend, and stays subscribed to
 * SystemEvents.PowerModeChanged only while at least one handler is attached.
 */
using System;
using Microsoft.Win32;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// Tells when the system goes to sleep (suspend).
    /// </summary>
    public static class PowerManagement
    {
        private static EventHandler _systemSuspending;

        public static event EventHandler SystemSuspending
        {
            add
            {
                // The first subscriber hooks the system event and the last one to leave unhooks
                // it, so the static subscription lasts only as long as there are listeners.
                if (_systemSuspending == null)
                {
                    SystemEvents.PowerModeChanged += OnPowerModeChanged;
                }
                _systemSuspending += value;
            }
            remove
            {
                _systemSuspending -= value;
                if (_systemSuspending == null)
                {
                    SystemEvents.PowerModeChanged -= OnPowerModeChanged;
                }
            }
        }

        private static void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            var handler = _systemSuspending;
            // Resume and status changes are ignored, and the event is raised with a null sender.
            if (e.Mode == PowerModes.Suspend && handler != null)
            {
                handler(null, EventArgs.Empty);
            }
        }
    }
}
