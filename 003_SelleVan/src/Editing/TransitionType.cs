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
        CrossFade = Cross,
        // A fade that is neither only in nor only out (040).
        Fade = 4,
        // 040's names of the same kinds.
        FadeInTransition = FadeIn,
        FadeOutTransition = FadeOut,
        CrossTransition = Cross,
    }
}
