namespace Elnolin.Helper
{
    /// <summary>
    /// The state of a send to the Ellemex AI service, as its progress dialog shows it.
    /// </summary>
    public enum Status
    {
        NotStart,
        Uploading,
        NoNetwork,
        UploadFailed,
        APIDeprecated,
        ServerBusyPaid,
        Unauthorized,
    }
}
