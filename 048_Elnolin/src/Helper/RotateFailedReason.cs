namespace Elnolin.Helper
{
    /// <summary>
    /// Why an ImageRotateTask run failed: a read-only file, no access, or anything else (General).
    /// </summary>
    public enum RotateFailedReason
    {
        General,
        ReadOnly,
        AccessDenied
    }
}
