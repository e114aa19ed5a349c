namespace DesktopClientLib.Services
{
    /// <summary>
    /// Base of the phone's REST service classes. Their calls are static and take the client, so it
    /// holds nothing.
    /// </summary>
    public abstract class AbstractService
    {
    }
}
