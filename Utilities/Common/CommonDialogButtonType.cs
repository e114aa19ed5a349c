namespace Utilities.Common
{
    /// <summary>
    /// The button that closed a dialog. The other spellings of OK are the same value under the
    /// names other callers use.
    /// </summary>
    public enum CommonDialogButtonType
    {
        Cancel,
        OK,
        Ok = OK,
        Okay = OK,
        TrueButton = OK
    }
}
