namespace Ellemex.Recode.Helper.JobProcessing
{
    /// <summary>
    /// For enumerating all possible optical burning states describing the disc
    /// in a drive.
    /// </summary>
    internal enum BurningDiscState
    {
        /// <summary>
        /// eDiscOk is 0, so a default-initialised state reads as ready for writing.
        /// </summary>
        eDiscOk,                         // disc is ready for writing
        eNoDisc,                      // no disc in drive
        eDiscTooSmall,       // blank disc is too small
        eDiscNotEmpty,   // disc in drive is not empty rewritable one (no rewriting yet)
        /// <summary>
        /// The disc is usable, but it already holds data and allows random-access writing.
        /// </summary>
        eDiscOkRandomAccessNonEmpty,
        /// <summary>
        /// A blank disc large enough whose session is still open for appending.
        /// </summary>
        eDiscAppendable
    }
}
