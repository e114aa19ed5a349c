namespace SelleVan.EditingUI
{
    /// <summary>
    /// How the next editing page opens: IsProject when a project (not loose files) is being opened,
    /// IsFirstTimelineSetting until the timeline's settings have been checked once
    /// (EditViewModel.CheckTimelineSetting clears it).
    /// </summary>
    public static class TimelineSetting
    {
        public static bool IsProject { get; set; }

        public static bool IsFirstTimelineSetting { get; set; }
    }
}
