/*
 * Shared command objects for the preview area, grouped under resource, navigation and settings
 * headings. Each field is a static readonly CompositeCommand created once when the class is first
 * used, so every reference to a field reaches the same instance for the life of the process, and
 * the field can't be reassigned.
 */
namespace MotionTracker.EditingUI
{
  using SelleVan.Common;

  public static class PreviewCommands
  {
    ///////////////////////////////////////////////////
    // Resource commands
    ///////////////////////////////////////////////////
    public static readonly CompositeCommand FullScreenCommand = new CompositeCommand();

    public static readonly CompositeCommand SetSafeAreaCommand = new CompositeCommand();

    public static readonly CompositeCommand SetRulersCommand = new CompositeCommand();

    public static readonly CompositeCommand SnapShotCommand = new CompositeCommand();

    ///////////////////////////////////////////////////
    // Navigation commands
    ///////////////////////////////////////////////////
    public static readonly CompositeCommand PlayPauseCommand = new CompositeCommand();

    /// <summary>
    /// Cut navigation comes as separate next and previous commands rather than one command with a
    /// direction.
    /// </summary>
    public static readonly CompositeCommand JumpToNextCutCommand = new CompositeCommand();

    public static readonly CompositeCommand JumpToPreviousCutCommand = new CompositeCommand();

    public static readonly CompositeCommand JumpToFirstFrameCommand = new CompositeCommand();

    public static readonly CompositeCommand JumpToLastFrameCommand = new CompositeCommand();

    public static readonly CompositeCommand SeekFrameCommand = new CompositeCommand();

    /// <summary>
    /// PlayCommand, PauseCommand and StopCommand are distinct objects from PlayPauseCommand.
    /// </summary>
    public static readonly CompositeCommand PlayCommand = new CompositeCommand();

    public static readonly CompositeCommand PauseCommand = new CompositeCommand();

    public static readonly CompositeCommand StopCommand = new CompositeCommand();

    public static readonly CompositeCommand EscapeCommand = new CompositeCommand();

    ///////////////////////////////////////////////////
    // Settings commands
    ///////////////////////////////////////////////////
    public static readonly CompositeCommand EnableHWACommand = new CompositeCommand();

    /// <summary>
    /// Disabling is its own command, paired with EnableHWACommand rather than a single toggle.
    /// </summary>
    public static readonly CompositeCommand DisableHWACommand = new CompositeCommand();

    public static readonly CompositeCommand BrowseFilesCommand = new CompositeCommand();
  }
}
