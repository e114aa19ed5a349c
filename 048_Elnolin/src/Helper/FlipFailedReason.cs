namespace Elnolin.Helper
{
    /// <summary>
    /// Why an ImageFlipTask run failed: a read-only file, no access, or anything else (General).
    /// </summary>
    public enum FlipFailedReason
    {
        General,
        ReadOnly,
        AccessDenied
    }
}
