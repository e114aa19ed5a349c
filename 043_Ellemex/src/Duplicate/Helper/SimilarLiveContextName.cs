namespace Ellemex.Duplicate.Helper
{
    /// <summary>
    /// The second LiveGuide level of the similar-image views: the view's home (1) and its summary (2), as the literal calls from those views pass.
    /// </summary>
    public enum SimilarLiveContextName
    {
        DupSimilar_HoameSubmit = 1,
        DupSimilar = 2,
    }
}
