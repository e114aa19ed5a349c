namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Validation progress of a media item, starting at Unchanged = 0, the enum default.
    /// </summary>
    public enum ValidationState
    {
        Unchanged = 0,
        Changed,
        ValidatedAutomatically,
        ValidatedLocally,
        ValidatingOnline,
        ValidatedOnline,
        Failed,

        // The names the account forms use for the online check: busy, passed, refused.
        Busy = ValidatingOnline,
        InProgress = ValidatingOnline,
        Successed = ValidatedOnline,
        Ok = ValidatedOnline,
        Error = Failed
    }
}
