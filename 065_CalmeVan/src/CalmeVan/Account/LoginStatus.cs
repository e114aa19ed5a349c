namespace CalmeVan.Account
{
    /// <summary>
    /// Sign-in state an account provider reports through AccountEventArgs.
    /// </summary>
    public enum LoginStatus
    {
        NotLoggedIn,
        LoggingIn,
        LoggedIn,
        LoggingInSuccess,
        LoggingInFailed,
        LoggingOut
    }
}
