/*
 * Ways to handle the mouse cursor while recording, each paired with a localizable description key;
 * DoNotRecordCursor is the zero default.
 */
using DorleRex.Helper;

namespace DorleRex.ViewModels
{
    public enum MouseCursorRecordingMode
    {
        [LocalizableDescription("IDS_RECORDER_DO_NOT_RECORD_CURSOR")]
        DoNotRecordCursor,
        [LocalizableDescription("IDS_RECORDER_RECORD_EDITABLE_CURSOR_MOTION")]
        RecordEditableCursorMotion,
        [LocalizableDescription("IDS_RECORDER_EMBED_CURSOR_INTO_VIDEO")]
        EmbedCursorIntoVideo
    }
}
