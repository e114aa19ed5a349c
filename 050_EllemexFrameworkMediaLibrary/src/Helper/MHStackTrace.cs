namespace Ellemex.Framework.MediaLibrary.Helper
{
    /// <summary>
    /// The media library's name for the process-wide diagnostic log writer. The same class stands
    /// in 010 (DorleRex.MHStackTrace, the fullest copy, compiled into this assembly from where it
    /// stands) and 043; callers reach its Instance through this name.
    /// </summary>
    public class MHStackTrace : DorleRex.MHStackTrace
    {
    }
}
