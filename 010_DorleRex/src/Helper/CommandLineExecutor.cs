/*
 * Carries out a parsed command line inside the running application: it opens a video or project,
 * starts a screen recording or prints help. Execute moves itself onto the main window's dispatcher
 * when called from another thread, reports parse errors, then branches on the command. Recording
 * is staged: the display or window is selected and its start command run, the save path is stored
 * on the recorder view model, and the actual start is queued until the dispatcher is idle.
 * Messages go through Report, and each return path finishes the optional CommandLineFeedback so a
 * thread waiting on it is released.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using DorleRex.ViewModels;

namespace DorleRex.Helper
{
  /// <summary>
  /// A one-shot completion channel between the thread that executes a command line request and
  /// the thread that hands it over. The executor reports the final result message to
  /// <see cref="Message"/> and signals the completion afterwards no matter how the request ended.
  /// </summary>
  public class CommandLineFeedback
  {
    /// <summary>
    /// Manual reset, so once Finish sets it, every later wait returns at once.
    /// </summary>
    private readonly ManualResetEvent finished = new ManualResetEvent(false);
    private string message = string.Empty;

    public string Message => message;

    /// <summary>
    /// Overwrites the earlier text; only the last reported message is kept.
    /// </summary>
    public void Report(string text) => message = text;

    public void Finish() => finished.Set();

    /// <summary>
    /// Returns false if the timeout passes before Finish was called.
    /// </summary>
    public bool WaitForFinish(int milliseconds) => finished.WaitOne(milliseconds);
  }

  /// <summary>
  /// Executes the command line on the dispatcher of the main window: opens a video or project,
  /// starts a recording or shows the help.
  /// </summary>
  public static class CommandLineExecutor
  {
    /// <summary>
    /// A null feedback means nothing waits; Report then writes to the parent console instead.
    /// </summary>
    public static void Execute(CommandLineOptions options, CommandLineFeedback feedback = null)
    {
      if (options == null) {
        Finish(feedback);
        return;
      }

      MainWindow mainWindow = Application.Current?.MainWindow as MainWindow;
      if (mainWindow == null) {
        Finish(feedback);
        return;
      }

      // Off the UI thread the whole call is re-queued on the dispatcher and this call returns at
      // once; the re-run call does the finishing.
      if (!mainWindow.Dispatcher.CheckAccess()) {
        mainWindow.Dispatcher.BeginInvoke((Action)(() => Execute(options, feedback)));
        return;
      }

      if (!string.IsNullOrEmpty(options.Error)) {
        Report(options, options.Error, feedback);
        Finish(feedback);
        return;
      }

      // Record is the only case not finished here, because ExecuteRecord finishes on each of its
      // own paths, some only once the queued start has run.
      switch (options.Command) {
        case CommandLineCommand.Open:
          ExecuteOpen(options, mainWindow, feedback);
          Finish(feedback);
          break;
        case CommandLineCommand.Record:
          ExecuteRecord(options, mainWindow, feedback);
          break;
        case CommandLineCommand.Help:
          Report(options, CommandLineOptions.HelpText, feedback);
          Finish(feedback);
          break;
        default:
          Finish(feedback);
          break;
      }
    }

    private static void ExecuteOpen(CommandLineOptions options, MainWindow mainWindow, CommandLineFeedback feedback)
    {
      string target = options.Target;

      // The file is checked again at execution time; on failure only a report is made, and Execute
      // finishes afterwards.
      if (!File.Exists(target)) {
        Report(options,
          "Error: Cannot open video or project." + Environment.NewLine +
          "Reason: The specific file no longer exists. It may have been moved or deleted.",
          feedback);
        return;
      }

      if (CommandLineOptions.IsProjectFile(target)) {
        mainWindow.WindowState = WindowState.Minimized;
        ProjectManager.Instance.OpenProject(target);
      }
      else {
        mainWindow.VideoPlaybackViewModel.ImportFile(target, false, false);
      }
    }

    private static void ExecuteRecord(CommandLineOptions options, MainWindow mainWindow, CommandLineFeedback feedback)
    {
      ScreenRecorderViewModel viewModel = mainWindow.ScreenRecorderViewModel;
      if (viewModel == null) {
        Finish(feedback);
        return;
      }

      if (viewModel.IsRecordInProgress || viewModel.IsInCountdown) {
        Report(options,
          "Error: Failed to start recording." + Environment.NewLine +
          "Reason: A recording is already in progress.",
          feedback);
        Finish(feedback);
        return;
      }

      // An empty target succeeds and leaves savePath empty.
      if (!TryPrepareSavePath(options.Target, out string savePath)) {
        Report(options,
          "Error: Failed to start recording." + Environment.NewLine +
          $"Reason: The video cannot be saved to '{options.Target}'.",
          feedback);
        Finish(feedback);
        return;
      }

      bool prepared = options.RecordMode == CommandLineRecordMode.Window
        ? PrepareWindowRecording(options, viewModel, feedback, GetCallerConsoleWindow(options, feedback))
        : PrepareFullScreenRecording(options, viewModel, feedback);
      if (!prepared) {
        Finish(feedback);
        return;
      }

      // Stored only after preparation succeeded; the queued start clears it again if the window is
      // rejected or no recording begins.
      viewModel.CommandLineSavePath = savePath;

      // Queue the start until the application is idle.
      mainWindow.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, (Action)(() =>
      {
        // If a recording is already running by the time the queued start runs, only the waiter is
        // released.
        if (viewModel.IsRecordInProgress) {
          Finish(feedback);
          return;
        }

        if (options.RecordMode == CommandLineRecordMode.Window && viewModel.RecordingType != RecordingType.Window) {
          // The window is rejected, if it closed or stopped being available in between.
          viewModel.CommandLineSavePath = null;
          Report(options,
            "Error: Failed to start window recording." + Environment.NewLine +
            $"Reason: The window \"{GetWindowName(options, viewModel)}\" cannot be recorded.",
            feedback);
          Finish(feedback);
          return;
        }

        // The waiter is released before StartCommand runs, so its wait does not cover the start
        // itself.
        Finish(feedback);
        viewModel.StartCommand.Execute(null);

        if (!viewModel.IsRecordInProgress) {
          viewModel.CommandLineSavePath = null;
        }
      }));
    }

    private static bool PrepareFullScreenRecording(
      CommandLineOptions options, ScreenRecorderViewModel viewModel, CommandLineFeedback feedback)
    {
      RecordingDisplay display = viewModel.FindDisplay(options.DisplayId);
      if (display == null) {
        // An unset display ID is shown as 'primary', e.g. "Display ID 'primary' is not valid ... 2
        // active display(s)" on a system with two displays.
        string displayId = options.DisplayId.IsNullOrEmpty() ? "primary" : options.DisplayId;
        Report(options,
          "Error: Failed to start full screen recording." + Environment.NewLine +
          $"Reason: Display ID '{displayId}' is not valid or not detected. Your system currently has {viewModel.DisplayCount} active display(s) connected.",
          feedback);
        return false;
      }

      viewModel.SelectDisplay(display);
      viewModel.StartFullScreenCommand.Execute(null);
      return true;
    }

    /// <summary>
    /// Prefers the handle passed in the options; without one, a feedback object yields Zero, and
    /// only without feedback is the parent console attached to get its window.
    /// </summary>
    private static nint GetCallerConsoleWindow(CommandLineOptions options, CommandLineFeedback feedback)
    {
      if (options.CallerConsoleWindow != IntPtr.Zero) {
        return options.CallerConsoleWindow;
      }

      return feedback != null ? IntPtr.Zero : ConsoleOutput.GetConsoleWindowHandle();
    }

    private static bool PrepareWindowRecording(
      CommandLineOptions options, ScreenRecorderViewModel viewModel, CommandLineFeedback feedback,
      nint callerConsoleWindow)
    {
      RecordingWindow window;
      // A window ID takes precedence over a title; the title search also receives the caller's
      // console window handle.
      if (!options.WindowId.IsNullOrEmpty()) {
        window = viewModel.FindWindow(ParseWindowId(options.WindowId));
        if (window == null) {
          Report(options,
            "Error: Target window not found." + Environment.NewLine +
            $"Reason: Window ID '{options.WindowId}' is invalid or the window has been closed.",
            feedback);
          return false;
        }
      }
      else {
        window = viewModel.FindWindow(options.WindowTitle, callerConsoleWindow);
        if (window == null) {
          Report(options,
            "Error: Target window not found." + Environment.NewLine +
            $"Reason: No active window was found matching the title \"{options.WindowTitle}\".",
            feedback);
          return false;
        }
      }

      viewModel.SelectWindow(window);
      viewModel.StartWindowRecordingCommand.Execute(null);
      return true;
    }

    /// <summary>
    /// Falls back from the selected window's title to the requested title, then to the requested
    /// ID.
    /// </summary>
    private static string GetWindowName(CommandLineOptions options, ScreenRecorderViewModel viewModel)
    {
      if (viewModel.SelectedWindow != null && !viewModel.SelectedWindow.Title.IsNullOrEmpty()) {
        return viewModel.SelectedWindow.Title;
      }

      return options.WindowTitle.IsNullOrEmpty() ? options.WindowId : options.WindowTitle;
    }

    /// <summary>
    /// Example: " 0x704F2 " is trimmed and read as hex, giving 460018, and "460018" gives the same
    /// handle. Unparsable text yields IntPtr.Zero, which is then passed to FindWindow.
    /// </summary>
    private static nint ParseWindowId(string windowId)
    {
      try {
        string id = windowId.Trim();
        if (id.StartsWith("0x", StringComparison.OrdinalIgnoreCase)) {
          return new IntPtr(Convert.ToInt64(id.Substring(2), 16));
        }

        return long.TryParse(id, out long value) ? new IntPtr(value) : IntPtr.Zero;
      }
      catch (Exception exc) {
        MHStackTrace.Instance.TraceMessage(exc.Message);
        return IntPtr.Zero;
      }
    }

    /// <summary>
    /// Example: "C:\Videos\a.mp4" creates C:\Videos if it is missing and becomes savePath; a bare
    /// "a.mp4" has an empty directory, so nothing is created. An exception from path handling or
    /// directory creation is traced and yields false.
    /// </summary>
    private static bool TryPrepareSavePath(string target, out string savePath)
    {
      savePath = string.Empty;

      if (target.IsNullOrEmpty()) {
        return true;
      }

      try {
        string directory = Path.GetDirectoryName(target);
        if (!directory.IsNullOrEmpty() && !Directory.Exists(directory)) {
          Directory.CreateDirectory(directory);
        }

        savePath = target;
        return true;
      }
      catch (Exception exc) {
        MHStackTrace.Instance.Trace(exc);
        return false;
      }
    }

    /// <summary>
    /// A start with only a file name just traces the message; with feedback it is traced and handed
    /// to the waiter; otherwise it goes to the parent console.
    /// </summary>
    private static void Report(CommandLineOptions options, string message, CommandLineFeedback feedback)
    {
      if (options.IsFileNameOnly) {
        MHStackTrace.Instance.TraceMessage(message);
        return;
      }

      if (feedback != null) {
        MHStackTrace.Instance.TraceMessage(message);
        feedback.Report(message);
      }
      else {
        ConsoleOutput.Write(message);
      }
    }

    /// <summary>
    /// Null-tolerant, so every path can call it whether or not feedback was given.
    /// </summary>
    private static void Finish(CommandLineFeedback feedback) => feedback?.Finish();
  }
}
