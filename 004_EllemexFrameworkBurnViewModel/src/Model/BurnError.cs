/*
 * Enumerates burn outcomes: no error, media problems, write failure or abort.
 */
namespace Ellemex.Framework.Burn.ViewModel
{
    public enum BurnError
    {
        NoError,
        NoMediaInDrive,
        WrongMediaType,
        MediaTooSmall,
        WriteFailed,
        Aborted
    }
}
