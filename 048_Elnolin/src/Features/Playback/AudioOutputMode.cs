namespace Elnolin.Features.Playback
{
    /// <summary>
    /// The audio output mode a player is set to (IPlayer.SetAudioOutputMode). The hub's players
    /// accept no custom mode, so only the default is named: the mode set in the Windows settings.
    /// </summary>
    public enum AudioOutputMode
    {
        UseWindowsAudioSettings = 0
    }
}
