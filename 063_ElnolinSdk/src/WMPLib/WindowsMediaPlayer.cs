using System.Runtime.InteropServices;

namespace WMPLib
{
    /// <summary>
    /// The Windows Media Player COM object (its class id). Creating it starts the player's object
    /// model; where the player is not installed, creating it throws a COMException. Its members are
    /// reached late-bound.
    /// </summary>
    [ComImport]
    [Guid("6BF52A52-394A-11D3-B153-00C04F79FAA6")]
    public class WindowsMediaPlayer
    {
    }
}
