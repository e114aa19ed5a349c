namespace Ellemex.Recode.Helper
{
    internal static class Constants
    {
        /// <summary>
        /// Time in milliseconds a scan may run before the progress dialog is shown.
        /// </summary>
        public const int scanWaitBeforeProgressDlg = 1000; // 1 second

        /// <summary>
        /// Progress refresh period in milliseconds.
        /// </summary>
        public const int scanProgressUpdateInterval = 300; 
    }
    
}
