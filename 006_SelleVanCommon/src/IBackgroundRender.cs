namespace SelleVan.Common
{
    /// <summary>
    /// A player that renders the timeline in the background ahead of playback.
    /// </summary>
    public interface IBackgroundRender
    {
        void StartBR();

        void StopBR();

        void EnableBR(bool isEnable);

        void UpdateBRRegion(long start, long duration);
    }
}
