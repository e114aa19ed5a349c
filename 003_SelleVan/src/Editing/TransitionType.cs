namespace SelleVan.Editing
{
    /// <summary>
    /// UnSet is first and so 0, the value of an unassigned transition.
    /// </summary>
    public enum TransitionType
    {
        UnSet,
        FadeIn,
        FadeOut,
        Cross,
    }
}
