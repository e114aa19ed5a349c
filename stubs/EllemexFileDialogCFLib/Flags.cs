// Stand-in for the file dialog COM library (EllemexFileDialogCFLib): the dialog's mode flags.
using System;

namespace EllemexFileDialogCFLib
{
    [Flags]
    public enum Flags : uint
    {
        /// <summary>Pick existing files to open, with no preview pane.</summary>
        FDM_OPEN_FILE_NOPREVIEW = 0x1,

        /// <summary>More than one file may be picked.</summary>
        FDM_ALLOW_MULTIFILESELECT = 0x2,

        /// <summary>Offer the recently used files.</summary>
        FDM_SHOW_RECENTFILES = 0x4,

        /// <summary>Shortcuts (aliases) are picked as the files they point to.</summary>
        FDM_HIDE_ALIASES = 0x8,

        /// <summary>Files may be dropped on the dialog.</summary>
        FDM_ALLOW_MULTIFILE_DRAG_AND_DROP = 0x10
    }
}
