namespace BackItUp.OnlineService
{
    /// <summary>
    /// The online storage a cloud talks to. Google and OneDrive are the names of the same providers
    /// that GoogleDrive and Microsoft stand for; Sky is the older Windows Live storage and G the
    /// Google storage.
    /// </summary>
    public enum CloudStorageProvider
    {
        Unknown,
        AmazonDrive,
        GoogleDrive,
        Google = GoogleDrive,
        Microsoft,
        OneDrive = Microsoft,
        Sky,
        G,
        Dropbox
    }
}
