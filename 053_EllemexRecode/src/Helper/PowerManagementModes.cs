using System;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// Denotes the type of power management to be done
    /// </summary>
    [Flags]
        public enum PowerManagementModes
    {
        /// <summary>
        /// for default initialization
        /// </summary>
        None                        = 0,

        /// <summary>
        /// to ensure no sleep while an operation is in progress
        /// </summary>
        PreventSystemSleep          = 1,

        /// <summary>
        /// no turning off monitor or screen
        /// </summary>
        PreventScreenSleep          = 2,

        /// <summary>
        /// no screensavers either
        /// </summary>
        PreventScreensaver          = 4,

        /// <summary>
        /// if correctly used, user will always be prompted for shutdowns or logouts
        /// </summary>
        PreventShutdown             = 8,

        /// <summary>
        /// All leaves out PreventShutdown, so that flag must be combined separately when it is
        /// wanted.
        /// </summary>
        All                         = PreventSystemSleep | PreventScreenSleep | PreventScreensaver
    }
}
