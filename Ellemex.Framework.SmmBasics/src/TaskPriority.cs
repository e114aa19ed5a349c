namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// Order in which a <see cref="TaskScheduler"/> runs its tasks: a higher value runs first.
    /// Several names stand for the same level.
    /// </summary>
    public enum TaskPriority
    {
        Unspecified = 0,
        Idle = 10,
        IdleLow = 5,
        Background = 15,
        Lowest = 20,
        LowerMost = 25,
        AboveLowest = 30,
        VeryLow = 35,
        Lower = 40,
        Low = 50,
        BelowNormal = 60,
        PostProcessing = 62,
        ParseMetadata = 64,
        GetMpoExtractionTask = 66,
        ControlFlow = 68,
        Normal = 70,
        FileScanner = 72,
        ImportPlaylistFile = 74,
        AboveNormal = 80,
        Move2KOrMovie = 82,
        ModeratelyHigh = 85,
        SupportingHigh = 88,
        PriorityHigh = 90,
        Highest = 100,
        Blocking = 110,
    }
}
