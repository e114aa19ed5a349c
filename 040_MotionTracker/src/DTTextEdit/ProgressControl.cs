/*
 * Progress-reporting types: update and state codes fixed at 0 and 1, and the event handler
 * signature.
 */
namespace DTTextEdit
{
    public enum UpdateType
    {
        Replace = 0,
        Clear = 1
    }

    public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);

    public enum ProgressState
    {
        Start = 0,
        Complete = 1
    }
}
