using System;
using System.IO;

namespace Disc2Device.Helper
{
  /// <summary>
  /// Appends lines to Disc2Device.log in the user's temporary folder.
  /// </summary>
  public sealed class SimpleLogger
  {
    private static readonly SimpleLogger _instance = new SimpleLogger();
    private readonly object _lock = new object();

    public static SimpleLogger Instance
    {
      get { return _instance; }
    }

    public string LogFilePath
    {
      get { return Path.Combine(Path.GetTempPath(), "Disc2Device.log"); }
    }

    public void WriteLine(string text, bool withTime)
    {
      string line = withTime ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + text : text;
      lock (_lock)
      {
        try
        {
          File.AppendAllText(LogFilePath, line + Environment.NewLine);
        }
        catch (IOException)
        {
          // A log that can't be written does not stop the program.
        }
        catch (UnauthorizedAccessException)
        {
        }
      }
    }

    public void WriteException(Exception ex)
    {
      WriteLine(ex == null ? "(null)" : ex.ToString(), true);
    }
  }
}
