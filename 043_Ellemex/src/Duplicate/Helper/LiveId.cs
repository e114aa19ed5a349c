namespace Ellemex.Duplicate.Helper
{
    /// <summary>
    /// The first LiveGuide level of the similar-image views (as the literal 2 that the other calls from those views pass).
    /// </summary>
    public enum LiveId
    {
        Similar = 2,
    }
}
