using System;
using System.IO;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// The program's plain text log: one line per entry, with the time when asked, in the temporary
    /// folder of the options.
    /// </summary>
    public sealed class SimpleLogger
    {
        private readonly object _lock = new object();

        public string LogFilePath
        {
            get { return Path.Combine(Locator.Options.Pathes.TempPath, "Recode.log"); }
        }

        public void WriteLine(string text, bool withTime)
        {
            string line = withTime ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + text : text;
            lock (_lock)
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(LogFilePath));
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
            WriteLine(ex.ToString(), true);
        }
    }
}
