namespace Elnolin.Contracts.MainApp
{
    /// <summary>
    /// Named by the album screens' using-static lines (Image/VideoAlbumManagerViewModel); they use
    /// none of its members, and no file holds any.
    /// </summary>
    public static class StartupConfiguration
    {
    }
}
