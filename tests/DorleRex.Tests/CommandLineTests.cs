/*
 * Exercises CommandLineOptions.Parse, which reads the process arguments, program path first, into
 * one command with its target, mode and options, and reports problems through Error. Each test
 * parses a fresh array, so results never depend on each other. Only the open tests touch the file
 * system, because an open target must exist. NormalizeArguments and CreateConsoleParameter are the
 * helpers that rewrite or build arguments for Parse.
 */
using System;
using System.IO;
using DorleRex.Helper;
using Xunit;

namespace DorleRex.Tests
{
    public class CommandLineTests
    {
        [Fact]
        public void RecordParsesTargetAndWindowMode()
        {
            var target = Path.Combine(Path.GetTempPath(), "clip.mp4");
            var options = CommandLineOptions.Parse(new[] { "DorleRex.exe", "--record", target, "--title", "Notepad" });

            Assert.Equal(CommandLineCommand.Record, options.Command);
            Assert.Equal(CommandLineRecordMode.Window, options.RecordMode);
            Assert.Equal("Notepad", options.WindowTitle);
            // The target is stored as a full path. TargetIndex counts the program path as index 0,
            // so the path after --record is index 2.
            Assert.Equal(Path.GetFullPath(target), options.Target);
            Assert.Equal(2, options.TargetIndex);
            // A successful parse leaves Error as an empty string, not null.
            Assert.Equal(string.Empty, options.Error);
        }

        [Fact]
        public void RecordRejectsWrongTargetDisplayInWindowModeAndMissingValue()
        {
            // Only .mp4 targets are accepted for recording, so an .avi target fails.
            var notMp4 = CommandLineOptions.Parse(new[] { "DorleRex.exe", "-r", "clip.avi" });
            Assert.StartsWith(CommandLineOptions.RecordingFailed, notMp4.Error);

            // --id selects window mode, and in that mode --display is refused.
            var displayInWindow = CommandLineOptions.Parse(new[] { "DorleRex.exe", "-r", "--id", "42", "--display", "1" });
            Assert.Contains("'--display' can only be used", displayInWindow.Error);

            // An option followed directly by another option counts as missing its value; the next
            // option is not taken as the value.
            var missingValue = CommandLineOptions.Parse(new[] { "DorleRex.exe", "-r", "--title", "--id", "7" });
            Assert.Contains("Option '--title' requires a value.", missingValue.Error);
        }

        [Fact]
        public void OpenReportsMissingUnsupportedAndAbsentFiles()
        {
            Assert.EndsWith(CommandLineOptions.OpenNoTargetReason, CommandLineOptions.Parse(new[] { "x", "--open" }).Error);
            Assert.EndsWith(CommandLineOptions.OpenNotSupportedReason, CommandLineOptions.Parse(new[] { "x", "-o", "a.txt" }).Error);
            var absent = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".nsrproj");
            Assert.EndsWith(CommandLineOptions.OpenNotExistingReason, CommandLineOptions.Parse(new[] { "x", "-o", absent }).Error);
        }

        [Fact]
        public void BareFileNameOpensOnlyAnExistingSupportedFile()
        {
            // The extension is upper case, so the supported-file check must ignore case.
            var project = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".NSRPROJ");
            File.WriteAllText(project, "");
            try
            {
                // The bare unsupported name is passed over, and the existing project at index 2 is
                // the one opened.
                var options = CommandLineOptions.Parse(new[] { "x", "notes.txt", project });
                Assert.Equal(CommandLineCommand.Open, options.Command);
                Assert.True(options.IsFileNameOnly);
                Assert.Equal(2, options.TargetIndex);

                // A bare name of a file that does not exist gives no command at all.
                Assert.Equal(CommandLineCommand.None, CommandLineOptions.Parse(new[] { "x", project + ".missing.mp4" }).Command);
            }
            finally
            {
                File.Delete(project);
            }
        }

        [Fact]
        public void ConsoleParameterIsTakenOutAndSysTrayAndUnknownCommandsWin()
        {
            // The handle is packed into one argument. Parse takes it out again, so --help still
            // counts as the command.
            var console = CommandLineOptions.CreateConsoleParameter(new IntPtr(0x1A2B));
            var options = CommandLineOptions.Parse(new[] { "x", console, "--help" });
            Assert.Equal(CommandLineCommand.Help, options.Command);
            Assert.Equal(new IntPtr(0x1A2B), options.CallerConsoleWindow);

            // /systray overrides an otherwise complete record command.
            Assert.Equal(CommandLineCommand.SysTray, CommandLineOptions.Parse(new[] { "x", "--record", "/systray" }).Command);

            var unknown = CommandLineOptions.Parse(new[] { "x", "--burn" });
            Assert.Equal(CommandLineCommand.None, unknown.Command);
            Assert.StartsWith("Error: Unknown command '--burn'.", unknown.Error);
            // Operating system parameters are not taken for commands.
            Assert.Equal(string.Empty, CommandLineOptions.Parse(new[] { "x", "-Embedding" }).Error);
        }

        [Fact]
        public void NormalizeArgumentsReplacesTheTargetByItsFullPath()
        {
            var args = new[] { "x", "--record", "clip.mp4" };
            var normalized = CommandLineOptions.NormalizeArguments(args);
            Assert.Equal(Path.GetFullPath("clip.mp4"), normalized[2]);
            // NormalizeArguments returns a new array and leaves the input array unchanged.
            Assert.Equal("clip.mp4", args[2]);
        }
    }
}
