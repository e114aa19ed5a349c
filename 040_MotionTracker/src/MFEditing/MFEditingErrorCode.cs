/*
 * Integer error codes for the MFEditing layer, where several names are bound to one value so that
 * two naming schemes share the same numbers. Success is 0, decoder failures are 1 to 4, missing
 * codec extensions are 1000 to 1003, and load and memory failures are from 10000 up.
 */
using System.Runtime.CompilerServices;
using System.Windows;


namespace MFEditing
{
    public enum MFEditingErrorCode : int
    {
        NoError                         = 0,
        MFEDITING_ERR_SUCCEEDED         = NoError,
        MFEditingError_NoError          = NoError,
        UnexpectedError                 = 1,
        VideoSoftwareDecodeError        = 2,
        VideoHardwareDecodeError        = 3,
        AudioDecodeError                = 4,
        DX11NotSupported                = 100,
        MPEG2VideoExtensionNotFound     = 1000,
        HEVCVideoExtensionNotFound      = 1001,
        VP9VideoExtensionNotFound       = 1002,
        AV1VideoExtensionNotFound       = 1003,
        /// <summary>
        /// OutofMemoryError is 10000, and the next seven members take 10001 to 10007 implicitly, so
        /// inserting or reordering a member there renumbers every member after it.
        /// </summary>
        OutofMemoryError                = 1000 * 10,
        MFEDITING_LOAD_TARGET_UNKNOWN_FILETYPE,
        MFEDITING_LOAD_TARGET_UNSUPPORTED_CONTAINER,
        MFEDITING_LOAD_TARGET_UNSUPPORTED_VIDEO_CODEC,
        MFEDITING_LOAD_TARGET_UNSUPPORTED_AUDIO_CODEC,
        MFEDITING_LOAD_TARGET_PROP_NOTSUPPORT,
        MFEDITING_LOAD_TARGET_VIDEO_DECODE_ERROR,
        MFEDITING_ERR_OSVERSIONNOTSUPPORTED,
        // 040's names of the same codes.
        Ok = NoError,
        OutOfMemory = OutofMemoryError,
        MFEditingError_HEVCNotSupported = HEVCVideoExtensionNotFound,
        MFEditingError_VP9NotSupported = VP9VideoExtensionNotFound,
        MFEditingError_AV1NotSupported = AV1VideoExtensionNotFound,
        /// <summary>
        /// Resolves to 10001.
        /// </summary>
        ERR_FILE_TYPE = MFEDITING_LOAD_TARGET_UNKNOWN_FILETYPE,
        MmInithwDecfail = VideoHardwareDecodeError,
        // 040's other codes.
        MFEditingError_DRMProtectedFile = 2000,
        MFEditingError_DolbyDigitalNotSupported,
        MmInitfehw,
        MmInithwaccfail,
    };
}
