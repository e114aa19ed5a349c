namespace Elnolin.Sdk.Helper.BackItUp
{
    /// <summary>
    /// Outcome of linking this client to the account. Its numbers are the REST result codes a
    /// sign-in call reports (see CallResult): a successful sign-in answers 200.
    /// </summary>
    public enum LinkStatus
    {
        Successfull = CallResult.Ok
    }
}
