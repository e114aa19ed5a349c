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
        LowPriority = 2,

        /// <summary>
        /// write back the files that the save changed (the value the change report starts the
        /// write-back task for)
        /// </summary>
        OnlyForChangedFiles = 3,

        /// <summary>
        /// write back all files of the save
        /// </summary>
        ForAll = 4,

        // The names below are the ones the callers use for the same values: a user's edit of
        // titles, ratings, marks or places is written back to the files the save changed; tags
        // read from the file itself (Indirect) start no write-back.

        /// <summary>
        /// same as <see cref="ForAll"/>
        /// </summary>
        AllFile = ForAll,

        /// <summary>
        /// same as <see cref="OnlyForChangedFiles"/>
        /// </summary>
        OnlyForRelatedMetadataFiles = OnlyForChangedFiles,

        /// <summary>
        /// same as <see cref="OnlyForChangedFiles"/>
        /// </summary>
        Normal = OnlyForChangedFiles,

        /// <summary>
        /// same as <see cref="OnlyForChangedFiles"/>
        /// </summary>
        Metadata = OnlyForChangedFiles,

        /// <summary>
        /// same as <see cref="OnlyForChangedFiles"/>
        /// </summary>
        Immediately = OnlyForChangedFiles,

        /// <summary>
        /// same as <see cref="OnlyForChangedFiles"/>
        /// </summary>
        StartAsync = OnlyForChangedFiles,

        /// <summary>
        /// same as <see cref="OnlyForChangedFiles"/>
        /// </summary>
        WriteBackExplicitChange = OnlyForChangedFiles,

        /// <summary>
        /// same as <see cref="OnlyForChangedFiles"/>
        /// </summary>
        EnhancedWriteBack = OnlyForChangedFiles,

        /// <summary>
        /// same as <see cref="No"/>: the tags come from the file, nothing to write back
        /// </summary>
        Indirect = No
    }
}
