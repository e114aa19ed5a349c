namespace ZennoRo.Shell
{
    /// <summary>
    /// An enum that specifies a folder type to retrieve or set by
    /// ShellObject.KnownFolder().
    /// </summary>
    public enum SpecialFolderType
    {
        /// <summary>No folder.</summary>
        None,

        /// <summary>The Control Panel folder.</summary>
        MyComputerControlPanel,

        /// <summary>The Internet folder.</summary>
        Internet,

        /// <summary>The Recycle Bin folder.</summary>
        RecycleBin,

        /// <summary>The My Computer folder.</summary>
        MyComputer,

        /// <summary>The Network folder.</summary>
        Network,

        /// <summary>The Shared Documents folder.</summary>
        SharedDocuments,

        /// <summary>Personal folder</summary>
        MyDocuments,

        /// <summary>Logical Desktop's Control Panel folder.</summary>
        DesktopControlPanel,

        /// <summary>User Profile Folder</summary>
        CurrentUserProfile
    }
}
