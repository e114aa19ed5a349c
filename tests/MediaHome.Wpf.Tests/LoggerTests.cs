/*
 * Checks that Logger's file output writes one line per call: the calling method's full name
 * followed by the logged values, each value ending in a semicolon.
 */
using System.IO;
using Ellemex.Framework.Toolkit;
using Xunit;

namespace MediaHome.Wpf.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void Debug_AppendsCallerAndValuesToLogFile()
        {
            var file = Path.GetTempFileName();
            // LogFile and ShallLogToFile are static, so the old file is saved here and both
            // settings are restored in finally; this leaves other tests unaffected.
            var oldFile = Logger.LogFile;
            try
            {
                Logger.LogFile = file;
                Logger.ShallLogToFile = true;
                Logger.Debug("first", null);

                var line = File.ReadAllText(file).Trim();
                // A null value is written as (null), and the caller's name is found without being
                // passed in.
                Assert.Equal("MediaHome.Wpf.Tests.LoggerTests.Debug_AppendsCallerAndValuesToLogFile; first; (null);", line);
            }
            finally
            {
                Logger.ShallLogToFile = false;
                Logger.LogFile = oldFile;
                File.Delete(file);
            }
        }

        [Fact]
        public void DebugFormat_NamesItsCaller()
        {
            var file = Path.GetTempFileName();
            var oldFile = Logger.LogFile;
            try
            {
                Logger.LogFile = file;
                Logger.ShallLogToFile = true;
                Logger.DebugFormat("{0} items", 3);

                var line = File.ReadAllText(file).Trim();
                // DebugFormat fills in the format before writing, so the line carries the single
                // value 3 items.
                Assert.Equal("MediaHome.Wpf.Tests.LoggerTests.DebugFormat_NamesItsCaller; 3 items;", line);
            }
            finally
            {
                Logger.ShallLogToFile = false;
                Logger.LogFile = oldFile;
                File.Delete(file);
            }
        }
    }
}
