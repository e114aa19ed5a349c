/*
 * Warning kinds numbered from 0 in declared order, so inserting a new value shifts every number
 * after it.
 */
namespace MotionTracker.EditingUI
{
    public enum WarningType
    {
        CodecErrorWarning,
        ClearAllWarning,
        SeekErrorWarning,
        DX11UnsupportedWarning,
        OutOfMemoryWarning,
        WindowsNWarning,
        UnsupportedAudioOnlyFile,
        IllegalVideoWarning
    }
}
