namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Start write back
    /// </summary>
    public enum StartWriteBack
    {
        /// <summary>
        /// do not start writeBack
        /// It's already in background process, no need to start again
        /// </summary>
        No = 0,

        /// <summary>
        /// high priority write back: (file changed state checks in addFolder/folderUpdate/in process functions/WriteBackForUpdateWithImport)
        /// </summary>
        HighPriority = 1,

        /// <summary>
        /// normal write back (all other cases)
        /// </summary>
        LowPriority = 2
    }
}
