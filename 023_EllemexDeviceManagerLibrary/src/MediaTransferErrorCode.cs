/*
 * Lists error codes with fixed numbers; Unspecified is zero, so a default or uninitialized value
 * of this enum reads as Unspecified.
 */
namespace Ellemex.DeviceManagerLibrary
{
    public enum MediaTransferErrorCode
    {
        Unspecified = 0,
        CopyCanceled = 1,
        ArgumentInvalid = 2,
        FileNotFound = 3,
        IOFailed = 4,
        TranscoderFailed = 5,
        AccessDenied = 6,
        OperationNotSupport = 7,
        UnknownError = 8,
    }
}
