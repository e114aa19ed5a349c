/*
 * Starts FileDialogHost.exe as a child process and checks its argument handling. An unknown --mode
 * value or a missing --mode ends the process with exit code 2, and the __DIALOGHOST__ marker does
 * not appear on stdout.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace FileDialogHost.Tests
{
    public class DialogHostTests
    {
        // The host is started as its callers start it: a process with --mode, stdin kept open.
        private static Process Start(string arguments)
        {
            var exe = Path.Combine(Path.GetDirectoryName(typeof(DialogHostTests).Assembly.Location), "FileDialogHost.exe");
            // Under Mono the executable is run by the mono launcher, with its quoted path as the
            // first argument; elsewhere it is started directly.
            var isMono = System.Type.GetType("Mono.Runtime") != null;
            var info = new ProcessStartInfo(isMono ? "mono" : exe, isMono ? "\"" + exe + "\" " + arguments : arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            return Process.Start(info);
        }

        [Theory]
        [InlineData("--mode Open")]
        [InlineData("--title x")]
        public void WrongOrMissingModeExitsWithTwoAndNoStatus(string arguments)
        {
            using (var p = Start(arguments))
            {
                // Stdout is read to its end before WaitForExit, so a full pipe cannot block the
                // child while the test waits on it.
                var output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(30000));
                // Exit code 2 is the host's answer to bad arguments, shared by both InlineData
                // cases.
                Assert.Equal(2, p.ExitCode);
                Assert.DoesNotContain("__DIALOGHOST__", output);
            }
        }
    }
}
