namespace Ellemex.Recode.JobManager
{
    /// <summary>
    /// The size in MB that the output is fitted to. Undefined means the size entered (the
    /// attribute's number); None fits to no size.
    /// </summary>
    public enum OutputFitToTargetSize
    {
        Undefined = 0,
        None = -1,
        // A single-layer DVD (4.7 GB).
        FTT_DVD_2B = 4482
    }
}
