/*
 * Enum of four task kinds numbered from zero, with UnKnown as 0.
 */
namespace Elnolin.Plugin.FaceScannerLib
{
    internal enum TaskType
    {
        UnKnown,
        DetectFace,
        ForceDetectFace,
        IdentifyFace
    }
}
