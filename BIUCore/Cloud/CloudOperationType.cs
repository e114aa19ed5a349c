namespace BIUCore.Cloud
{
    /// <summary>
    /// The account operation that a cloud notification reports.
    /// </summary>
    public enum CloudOperationType
    {
        Authentication,
        GetToken,
        LogOn,
        Login,
        RegAccount,
        SignIn,
        SignInSuccess,
        SignOut
    }
}
