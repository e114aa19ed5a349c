namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// How the tags changed: tags of any files (all shown tag texts are read again), or the named
    /// tags added to or removed from the named files.
    /// </summary>
    public enum TagItemInfoChanged
    {
        GlobalChanged,
        AddedToFile,
        RemovedFromFile
    }
}
