using BIUCore.Error;

namespace BIUCore.Event
{
    /// <summary>
    /// Which dialog a running job closes again: the one shown for this error.
    /// </summary>
    public class CloseDialogActionUtility
    {
        public ErrorCode ErrCode { get; set; }
    }
}
