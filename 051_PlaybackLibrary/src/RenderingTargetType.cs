namespace PlaybackLibrary
{
    /// <summary>
    /// Where a player's video goes: the playback control's surface, a device's direct frame buffer
    /// (slideshows sent to a device) or the renderer of a play-to device.
    /// </summary>
    public enum RenderingTargetType
    {
        PlaybackControl,
        RenderingTargetTypeDirectFramebuffer,
        DevicePlayToRenderer
    }
}
