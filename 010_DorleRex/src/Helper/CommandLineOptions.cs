using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace DorleRex.Helper
{
  /// <summary>
  /// Parses the command line of the application:
  ///   DorleRex.exe [command] [options] &lt;target&gt;
  /// If the first argument is not an option and points to a video or a project file, the application
  /// opens this file to edit.
  /// </summary>
  public class CommandLineOptions
  {
    public const string ProjectExtension = ".nsrproj";
    public const string VideoExtension = ".mp4";

    private const string SysTrayParameter = "/systray";
    private const string ConsoleParameter = "/console=";
    private const int MaxParameterCount = 50;

    // Parameters of the operating system which may start the executable. Ignoring them keeps them
    // from being read as a command.
    private static readonly string[] IgnoredParameters = new string[] { "-Toast", "-Embedding", "/dde" };

    public const string HelpHint = "Use --help to show all commands.";

    public const string OpenFailed = "Error: Cannot open video or project.";
    public const string OpenNoTargetReason = "Reason: No video or project was specified.";
    public const string OpenNotExistingReason = "Reason: The specific file no longer exists. It may have been moved or deleted.";
    public const string OpenNotSupportedReason = "Reason: Only video files (*.mp4) and project files (*.nsrproj) can be opened.";

    public const string FullScreenRecordingFailed = "Error: Failed to start full screen recording.";
    public const string DisplayNotFoundReasonFormat = "Reason: Display ID '{0}' is not valid or not detected. Your system currently has {1} active display(s) connected.";

    public const string WindowNotFound = "Error: Target window not found.";
    public const string WindowTitleNotFoundReasonFormat = "Reason: No active window was found matching the title \"{0}\".";
    public const string WindowIdNotFoundReasonFormat = "Reason: Window ID '{0}' is invalid or the window has been closed.";
    public const string WindowNotSpecifiedReason = "Reason: No window was specified. Use --title or --id to select the window to record.";
    public const string WindowRecordingFailed = "Error: Failed to start window recording.";
    public const string WindowNotAvailableReasonFormat = "Reason: The window \"{0}\" cannot be recorded.";

    public const string RecordingFailed = "Error: Failed to start recording.";
    public const string RecordingInProgressReason = "Reason: A recording is already in progress.";
    public const string SavePathNotAvailableReasonFormat = "Reason: The video cannot be saved to '{0}'.";
    public const string TargetNotSupportedReason = "Reason: The screen can only be recorded to a .mp4 file.";

    /// <summary>
    /// The help of the command line interface.
    /// </summary>
    public static readonly string HelpText =
      "DorleRex.exe [command] [options] <target>" + Environment.NewLine +
      Environment.NewLine +
      "Commands:" + Environment.NewLine +
      "  --open, -o <target>       Open a video (*.mp4) or a project (*.nsrproj) to edit." + Environment.NewLine +
      "  --record, -r [<target>]   Start recording the screen. Without any option full" + Environment.NewLine +
      "                            screen recording of the primary monitor is started." + Environment.NewLine +
      "  --help, -h, /?            Show help for all commands." + Environment.NewLine +
      Environment.NewLine +
      "Required arguments:" + Environment.NewLine +
      "  <target>                  For --open: the video or project file to open." + Environment.NewLine +
      Environment.NewLine +
      "Optional arguments (for --record only):" + Environment.NewLine +
      "  <target>                  Video file (*.mp4) the recording is saved to." + Environment.NewLine +
      "                            (Default: file name and folder of the settings)" + Environment.NewLine +
      "  --display <id>            Monitor to record: 1, 2, ... or primary." + Environment.NewLine +
      "                            (Default: 1 or primary)" + Environment.NewLine +
      "  --title <string>          Record the window with this exact or partial title," + Environment.NewLine +
      "                            e.g. --title \"Google Chrome\"." + Environment.NewLine +
      "  --id <string>             Record the window with this OS-level window ID," + Environment.NewLine +
      "                            decimal or hexadecimal, e.g. --id 0x000704F2." + Environment.NewLine +
      Environment.NewLine +
      "Examples:" + Environment.NewLine +
      "  DorleRex.exe --open \"C:\\Videos\\My recording.mp4\"" + Environment.NewLine +
      "  DorleRex.exe --record --display 2" + Environment.NewLine +
      "  DorleRex.exe -r --title \"Google Chrome\" \"C:\\Videos\\chrome.mp4\"";

    public CommandLineCommand Command { get; private set; }
    public CommandLineRecordMode RecordMode { get; private set; }

    /// <summary>
    /// The video, project or save file the command operates on, empty if none was specified.
    /// </summary>
    public string Target { get; private set; }

    /// <summary>
    /// Index of the <see cref="Target"/> within the parsed argument array, -1 if no target was specified.
    /// </summary>
    public int TargetIndex { get; private set; }

    /// <summary>
    /// The console window of the process which started the application, taken from the internal
    /// /console= parameter.
    /// </summary>
    public IntPtr CallerConsoleWindow { get; private set; }

    /// <summary>
    /// Id of the display to record, null if the primary display should be used.
    /// </summary>
    public string DisplayId { get; private set; }

    public string WindowTitle { get; private set; }
    public string WindowId { get; private set; }

    /// <summary>
    /// An error found while parsing. Set to a complete message which reports the parameter error.
    /// </summary>
    public string Error { get; private set; }

    /// <summary>
    /// True if the application was started with a file name only.
    /// </summary>
    public bool IsFileNameOnly { get; private set; }

    private CommandLineOptions()
    {
      Command = CommandLineCommand.None;
      RecordMode = CommandLineRecordMode.FullScreen;
      Target = string.Empty;
      TargetIndex = -1;
      Error = string.Empty;
    }

    public static CommandLineOptions Parse(string[] args)
    {
      CommandLineOptions options = new CommandLineOptions();

      // The first argument is the executable path, so a single argument carries no command. More
      // than the limit is ignored rather than parsed.
      if (args == null || args.Length <= 1 || args.Length > MaxParameterCount) {
        return options;
      }

      // The console parameter is removed before the command is read, so it can never be mistaken
      // for the command or the target.
      args = options.TakeInternalParameters(args);
      if (args.Length <= 1) {
        return options;
      }

      // The systray parameter wins wherever it stands, even ahead of a command.
      if (args.Any(arg => string.CompareOrdinal(arg, SysTrayParameter) == 0)) {
        options.Command = CommandLineCommand.SysTray;
        return options;
      }

      string command = args[1];

      if (IsOption(command, "--help", "-h", "/?")) {
        options.Command = CommandLineCommand.Help;
        return options;
      }

      if (IsOption(command, "--open", "-o")) {
        options.Command = CommandLineCommand.Open;
        options.ParseOptions(args);
        options.ValidateOpen();
        return options;
      }

      if (IsOption(command, "--record", "-r")) {
        options.Command = CommandLineCommand.Record;
        options.ParseOptions(args);
        options.ValidateRecord();
        return options;
      }

      // An argument starting with a dash or a slash that is neither a known command nor a file
      // name was most likely meant as a command, so it is reported as an error instead of being
      // opened.
      if (IsCommandLikeParameter(command)) {
        // An argument starting with a dash or a slash which is neither a known command nor a file name
        // was most likely thought to be a command, so it is reported.
        options.Error =
          $"Error: Unknown command '{command}'." + Environment.NewLine +
          HelpHint;
        return options;
      }

      // Anything else is treated as a file to open; without a supported, existing file, the
      // command stays None and nothing is done.
      options.ParseFileName(args);
      return options;
    }

    /// <summary>
    /// True for an argument which looks like a command or an option rather than a file name. The operating
    /// system parameters are excluded.
    /// </summary>
    private static bool IsCommandLikeParameter(string arg)
    {
      if (string.IsNullOrEmpty(arg) || (!arg.StartsWith("-") && !arg.StartsWith("/"))) {
        return false;
      }

      // Operating system parameters such as "-Embedding" fall through to the file name path, where
      // they simply match no file.
      return !IgnoredParameters.Any(parameter => arg.StartsWith(parameter, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Removes the internal /console=&lt;HWND&gt; startup parameter and extracts the console window of the
    /// launching process from it.
    /// </summary>
    private string[] TakeInternalParameters(string[] args)
    {
      string console = args.FirstOrDefault(arg => !string.IsNullOrEmpty(arg) &&
        arg.StartsWith(ConsoleParameter, StringComparison.OrdinalIgnoreCase));
      if (console == null) {
        return args;
      }

      // The handle is written in hexadecimal by CreateConsoleParameter, e.g. "/console=1A2B" gives
      // 0x1A2B. A value that does not parse leaves CallerConsoleWindow at zero but still removes
      // the parameter.
      if (long.TryParse(console.Substring(ConsoleParameter.Length), NumberStyles.HexNumber,
            CultureInfo.InvariantCulture, out long value)) {
        CallerConsoleWindow = new IntPtr(value);
      }

      // Every argument equal to the console parameter is dropped, so the indexes of the remaining
      // arguments shift. TargetIndex refers to this reduced array.
      return args.Where(arg => arg != console).ToArray();
    }

    /// <summary>
    /// Creates the internal startup parameter which passes the console window of the launching process.
    /// </summary>
    public static string CreateConsoleParameter(IntPtr consoleWindow) =>
      consoleWindow == IntPtr.Zero
        ? string.Empty
        : ConsoleParameter + consoleWindow.ToInt64().ToString("X", CultureInfo.InvariantCulture);

    /// <summary>
    /// Replaces the target of the argument array by a normalized absolute file path,
    /// if it can be resolved.
    /// </summary>
    public static string[] NormalizeArguments(string[] args)
    {
      CommandLineOptions options = Parse(args);
      // TargetIndex refers to the array without the console parameter. Replacing by index is only
      // exact when that parameter was not before the target.
      if (options.TargetIndex <= 0 || string.IsNullOrEmpty(options.Target)) {
        return args;
      }

      string[] normalized = (string[])args.Clone();
      normalized[options.TargetIndex] = options.Target;
      return normalized;
    }

    public static bool IsSupportedFile(string path) => IsProjectFile(path) || IsVideoFile(path);

    public static bool IsProjectFile(string path) => HasExtension(path, ProjectExtension);

    public static bool IsVideoFile(string path) => HasExtension(path, VideoExtension);

    private void ParseOptions(string[] args)
    {
      bool displaySpecified = false;

      // Parsing stops at the first error, so only the first problem is reported.
      for (int index = 2; index < args.Length && Error.IsNullOrEmpty(); index++) {
        string arg = args[index];
        if (string.IsNullOrEmpty(arg)) {
          continue;
        }

        if (IsOption(arg, "--display")) {
          displaySpecified = true;
          // If the value is missing, GetValue sets Error and this loop ends.
          DisplayId = GetValue(args, ref index);
        }
        else if (IsOption(arg, "--title")) {
          WindowTitle = GetValue(args, ref index);
        }
        else if (IsOption(arg, "--id")) {
          WindowId = GetValue(args, ref index);
        }
        else if (IsOptionName(arg)) {
          Error = $"Error: Unknown option '{arg}'." + Environment.NewLine + HelpHint;
        }
        else if (TargetIndex < 0) {
          Target = IsSupportedFile(arg) ? GetFullPath(arg) : arg;
          TargetIndex = index;
        }
        else {
          Error = $"Error: Unexpected parameter '{arg}'." + Environment.NewLine + HelpHint;
        }
      }

      // Window mode follows from --title or --id alone, and only for recording; --open ignores
      // these options.
      if (Command != CommandLineCommand.Record || !Error.IsNullOrEmpty()) {
        return;
      }

      if (!string.IsNullOrEmpty(WindowTitle) || !string.IsNullOrEmpty(WindowId)) {
        RecordMode = CommandLineRecordMode.Window;
      }

      if (RecordMode == CommandLineRecordMode.Window && displaySpecified) {
        Error = "Error: Option '--display' can only be used for full screen recording." + Environment.NewLine + HelpHint;
      }
    }

    private void ParseFileName(string[] args)
    {
      // A start with a file name only opens the file for editing.
      for (int index = 1; index < args.Length; index++) {
        string arg = args[index];
        // The file must already exist, otherwise the next argument is tried. Only the first match
        // is opened.
        if (IsSupportedFile(arg) && File.Exists(arg)) {
          Command = CommandLineCommand.Open;
          IsFileNameOnly = true;
          Target = GetFullPath(arg);
          TargetIndex = index;
          break;
        }
      }
    }

    private void ValidateOpen()
    {
      if (!Error.IsNullOrEmpty()) {
        return;
      }

      if (Target.IsNullOrEmpty()) {
        Error = OpenFailed + Environment.NewLine + OpenNoTargetReason;
      }
      else if (!IsSupportedFile(Target)) {
        Error = OpenFailed + Environment.NewLine + OpenNotSupportedReason;
      }
      else if (!File.Exists(Target)) {
        Error = OpenFailed + Environment.NewLine + OpenNotExistingReason;
      }
    }

    private void ValidateRecord()
    {
      if (!Error.IsNullOrEmpty()) {
        return;
      }

      // This is reached when --title or --id was given with an empty value, e.g. --title "".
      if (RecordMode == CommandLineRecordMode.Window && WindowTitle.IsNullOrEmpty() && WindowId.IsNullOrEmpty()) {
        Error = WindowNotFound + Environment.NewLine + WindowNotSpecifiedReason;
        return;
      }

      // An empty target is allowed and means the save location from the settings.
      if (!Target.IsNullOrEmpty() && !IsVideoFile(Target)) {
        Error = RecordingFailed + Environment.NewLine + TargetNotSupportedReason + Environment.NewLine + HelpHint;
      }
    }

    private string GetValue(string[] args, ref int index)
    {
      string arg = args[index];
      // A following value starting with "-" is taken as the next option, so a value such as "-1"
      // cannot be passed. Values starting with "/" are accepted.
      if (index + 1 < args.Length && !IsOptionName(args[index + 1])) {
        index++;
        return args[index];
      }

      // No value but a new option follows, so the value of this option is missing.
      Error = $"Error: Option '{arg}' requires a value." + Environment.NewLine + HelpHint;
      return string.Empty;
    }

    private static bool IsRecordMode(string arg) =>
      string.Compare(arg, "fullscreen", StringComparison.OrdinalIgnoreCase) == 0 ||
      string.Compare(arg, "window", StringComparison.OrdinalIgnoreCase) == 0;

    private static bool IsOption(string arg, params string[] names) =>
      names.Any(name => string.Compare(arg, name, StringComparison.OrdinalIgnoreCase) == 0);

    private static bool IsOptionName(string arg) => !string.IsNullOrEmpty(arg) && arg.StartsWith("-");

    private static bool HasExtension(string path, string extension)
    {
      if (string.IsNullOrEmpty(path)) {
        return false;
      }

      // Path.GetExtension throws for characters invalid in a path on .NET Framework.
      try {
        return string.Compare(Path.GetExtension(path), extension, StringComparison.OrdinalIgnoreCase) == 0;
      }
      catch (ArgumentException) {
        // Invalid characters in the user supplied file name.
        return false;
      }
    }

    private static string GetFullPath(string path)
    {
      // On failure the path is kept as typed so the later existence check reports it.
      try {
        return Path.GetFullPath(path);
      }
      catch (Exception exc) {
        MHStackTrace.Instance.TraceMessage(exc.Message);
        return path;
      }
    }
  }
}
