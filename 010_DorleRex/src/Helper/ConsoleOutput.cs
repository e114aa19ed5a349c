using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace DorleRex.Helper
{
  /// <summary>
  /// Writes text to the console from which the application was started. The console of the parent
  /// process is attached on demand to write command line status information.
  /// If the application was not started from a console, nothing is written.
  /// </summary>
  public static class ConsoleOutput
  {
    private const int ATTACH_PARENT_PROCESS = -1;

    private static bool isConsoleAttached;
    /// <summary>
    /// Attaching is tried only once per process; a failed attach is not retried.
    /// </summary>
    private static bool isAttachTried;

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool AttachConsole(int processId);

    [DllImport("kernel32.dll")]
    private static extern IntPtr GetConsoleWindow();

    public static void Write(string message)
    {
      if (message.IsNullOrEmpty()) {
        return;
      }

      MHStackTrace.Instance.TraceMessage(message);
      // The return value is not used; the message is already in the trace either way.
      if (!WriteToConsole(message)) {
        return;
      }
    }

    /// <summary>
    /// Attaches to the console of the starting parent process and returns its window handle.
    /// Returns IntPtr.Zero, if the parent process has no console to write to.
    /// </summary>
    public static IntPtr GetConsoleWindowHandle()
    {
      try {
        AttachToConsole();
        return isConsoleAttached ? GetConsoleWindow() : IntPtr.Zero;
      }
      catch (Exception exc) {
        MHStackTrace.Instance.Trace(exc);
        return IntPtr.Zero;
      }
    }

    private static void AttachToConsole()
    {
      if (isAttachTried) {
        return;
      }

      isAttachTried = true;
      isConsoleAttached = AttachConsole(ATTACH_PARENT_PROCESS);
      if (isConsoleAttached) {
        // Re-create the console streams which were bound before the console was attached.
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput(), GetConsoleEncoding()) { AutoFlush = true });
        // Starts on a fresh line, since the parent shell may already have printed its prompt.
        Console.Out.WriteLine();
      }
    }

    private static bool WriteToConsole(string message)
    {
      try {
        AttachToConsole();
        if (!isConsoleAttached) {
          return false;
        }

        Console.Out.WriteLine(message);
        return true;
      }
      catch (Exception exc) {
        MHStackTrace.Instance.Trace(exc);
        return false;
      }
    }

    /// <summary>
    /// Uses UTF-8 without byte order mark if the console uses the UTF-8 code page, otherwise the
    /// encoding of the console.
    /// </summary>
    private static Encoding GetConsoleEncoding()
    {
      try {
        // UTF-8 is written without a byte order mark so no stray characters appear in the console.
        return Console.OutputEncoding.CodePage == 65001 ? new UTF8Encoding(false) : Console.OutputEncoding;
      }
      catch (Exception exc) {
        MHStackTrace.Instance.Trace(exc);
        return Encoding.Default;
      }
    }
  }
}
