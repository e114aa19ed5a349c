namespace Ellemex.Duplicate.Helper
{
    /// <summary>
    /// The LiveGuide screen of a step in the similar-image views (1 = the view's first screen, as the literal calls pass).
    /// </summary>
    public enum SimilarLiveStep
    {
        DupSimilar_Home_IdenticalImagesComboBox_Click = 1,
        DupSimilarSummaryDetail_Click = 1,
    }
}
