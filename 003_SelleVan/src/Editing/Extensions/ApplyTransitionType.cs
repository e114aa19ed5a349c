namespace SelleVan.Editing.Extensions
{
    /// <summary>
    /// Pairs which transition (selected or random) with which clips (all or empty). It matches the
    /// four Apply...Transition members of TimelineAction.
    /// </summary>
    public enum ApplyTransitionType
    {
        SelectedToAll,
        SelectedToEmpty,
        RandomToAll,
        RandomToEmpty,
        // 040's names: the given transition to every touching pair, or to its own place only.
        SetAll = SelectedToAll,
        SetOnlyThis
    }
}
