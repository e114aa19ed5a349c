/*
 * Starts an external splash executable from the assembly's directory for one of two known
 * profiles, then closes it later through a named manual-reset event. TryStart looks up the
 * profile, creates and resets the event, builds a quoted command line and launches the process.
 * SignalClose sets and disposes that event. Both methods share the static _closeEvent and
 * _signaled, and TryStart clears _signaled, so SignalClose acts once per start.
 */
namespace SelleVan.Common
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Threading;

    public static class NativeSplash
    {
        /// <summary>
        /// A named kernel event, so the separate splash process can open the same event by name.
        /// </summary>
        private static EventWaitHandle _closeEvent;
        /// <summary>
        /// Volatile so reads on other threads see the latest write.
        /// </summary>
        private static volatile bool _signaled;

        /// <summary>
        /// Lookup ignores case, so "Motion-Tracker" finds the first profile.
        /// </summary>
        private static readonly Dictionary<string, AppProfile> Profiles = new Dictionary<string, AppProfile>(System.StringComparer.OrdinalIgnoreCase)
        {
            { "motion-tracker", new AppProfile { AppKey = "motion-tracker", ProductFallback = "Motion Tracker", CloseEventName = @"Local\EllemexMotionTrackerSplashClose" } },
            { "video-upscaler", new AppProfile { AppKey = "video-upscaler", ProductFallback = "Video Upscaler", CloseEventName = @"Local\EllemexVideoUpscalerSplashClose" } }
        };

        private sealed class AppProfile
        {
            public string AppKey { get; set; }
            public string ProductFallback { get; set; }
            public string CloseEventName { get; set; }
        }

        /// <summary>
        /// Quotes one argument so that Windows command-line parsing restores it unchanged.
        /// Backslashes stay literal unless a quote or the closing quote follows them. Example: say
        /// "hi" becomes "say \"hi\"", and c:\dir\ becomes "c:\dir\\".
        /// </summary>
        private static string EscapeArgumentForCmdLine(string argument)
        {
            if (argument == null)
            {
                // Null becomes an empty quoted argument, so the option still has a value.
                return "\"\"";
            }

            var sb = new StringBuilder(argument.Length + 2);
            sb.Append('"');
            var i = 0;
            while (i < argument.Length)
            {
                var backslashCount = 0;
                while (i < argument.Length && argument[i] == '\\')
                {
                    backslashCount++;
                    i++;
                }

                if (i == argument.Length)
                {
                    // Trailing backslashes are doubled so the closing quote added below is not
                    // escaped.
                    sb.Append('\\', backslashCount * 2);
                    break;
                }

                if (argument[i] == '"')
                {
                    // The run of n backslashes becomes 2n+1: the n backslashes are doubled, plus
                    // one more that escapes the quote.
                    sb.Append('\\', backslashCount * 2 + 1);
                    sb.Append('"');
                    i++;
                    continue;
                }

                // Backslashes before any other character are copied unchanged.
                if (backslashCount > 0)
                {
                    sb.Append('\\', backslashCount);
                }

                sb.Append(argument[i]);
                i++;
            }

            sb.Append('"');
            return sb.ToString();
        }

        public static void TryStart(string profileKey, string copyrightLine)
        {
            _signaled = false;
            AppProfile profile;
            // An unknown key starts no splash and creates no event.
            if (!Profiles.TryGetValue(profileKey, out profile))
            {
                return;
            }

            try
            {
                var loc = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                var exe = Path.Combine(loc, "NewSplashScreen.exe");
                if (!File.Exists(exe))
                {
                    return;
                }

                // If the named event already exists it is opened, and the Reset clears any signal
                // left on it from before.
                _closeEvent = new EventWaitHandle(false, EventResetMode.ManualReset, profile.CloseEventName);
                _closeEvent.Reset();

                var product = profile.ProductFallback;
                var copyright = copyrightLine ?? string.Empty;
                var arguments =
                    "--app-key " + EscapeArgumentForCmdLine(profile.AppKey) +
                    " --closeEvent " + EscapeArgumentForCmdLine(profile.CloseEventName) +
                    " --timeout-ms 60000 --product " + EscapeArgumentForCmdLine(product) +
                    " --copyright " + EscapeArgumentForCmdLine(copyright);

                var psi = new ProcessStartInfo
                {
                    FileName = exe,
                    Arguments = arguments,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };

                // The process object is not kept; the named event is the only link to the splash.
                Process.Start(psi);
            }
            catch (System.Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
                try
                {
                    // On failure the event is disposed and cleared, so a later SignalClose has
                    // nothing to set.
                    _closeEvent?.Dispose();
                }
                catch
                {
                }

                _closeEvent = null;
            }
        }

        public static void SignalClose()
        {
            // Later calls do nothing until TryStart clears the flag again.
            if (_signaled)
            {
                return;
            }

            _signaled = true;
            try
            {
                // The event is set before it is disposed, so the splash process sees the signal
                // through its own handle.
                _closeEvent?.Set();
                _closeEvent?.Dispose();
            }
            catch (System.Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }
            finally
            {
                _closeEvent = null;
            }
        }
    }
}
