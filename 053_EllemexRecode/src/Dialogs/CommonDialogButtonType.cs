using System;

namespace Ellemex.Recode.Dialogs
{
    /// <summary>
    /// Enum who contains all kind of button available in the CommonDialog
    /// </summary>
    public enum CommonDialogButtonType
    {
        OK,
        Cancel,
        /// <summary>
        /// Other1 is a spare button kind beyond OK and Cancel.
        /// </summary>
        Other1 // To extend if needed
    }
}
