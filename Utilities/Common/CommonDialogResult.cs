namespace Utilities.Common
{
    /// <summary>
    /// How a common dialog was closed.
    /// </summary>
    public class CommonDialogResult
    {
        public CommonDialogButtonType PressedButton { get; set; }
    }
}
