/*
 * Shows open, save and folder dialogs in a separate FileDialogHost.exe process taken from the
 * application base directory, passing options as command-line arguments and reading the chosen
 * paths from its UTF-8 standard output. A static compare-exchange flag lets only one host session
 * run at a time, and a counter tracks started processes; IsDialogHostLikelyRunning reads both. The
 * first output line may carry an intent marker: 0 means the dialog was dismissed, 1 means paths
 * follow until the end marker. Without a marker the code waits for the process to exit and treats
 * exit code 1 as success, with the paths in the output. After an intent line, the process is
 * handed to a background cleanup that disposes it and reactivates the main window, and TERMINATE
 * is written to its stdin.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;

namespace SelleVan.Common
{
    public static class DialogHostClient
    {
        /// <summary>
        /// The host writes this prefix followed by 0 or 1 as its first line; ExtractIntent parses
        /// it.
        /// </summary>
        private const string DialogHostStatusPrefix = "__DIALOGHOST__:";
        /// <summary>
        /// Marks the end of the path list after an intent 1 line; the readers stop at it.
        /// </summary>
        private const string DialogHostEndMarker = "__DIALOGHOST__:END";
        /// <summary>
        /// Number of host processes started and not yet past their finally block; changed only
        /// through Interlocked.
        /// </summary>
        private static int _activeHostCount = 0;
        /// <summary>
        /// Holds 0 when free and 1 while a session is active; changed only through Interlocked.
        /// </summary>
        private static int _exclusiveDialogHostSession = 0; // 同一时间只允许一个对话框

        /// <summary>
        /// Lets the host process bring its dialog window to the foreground when the given process
        /// id is passed.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool AllowSetForegroundWindow(int dwProcessId);

        // Intent 行格式:"__DIALOGHOST__:0" 或 "__DIALOGHOST__:1"
        private static int? ExtractIntent(string firstLine)
        {
            // The prefix may appear anywhere in the line; only the first character after it
            // counts, e.g. "  __DIALOGHOST__:1 ok" gives tail "1 ok" and returns 1, while
            // "__DIALOGHOST__:" or "__DIALOGHOST__:x" returns null.
            if (string.IsNullOrEmpty(firstLine)) return null;
            var trimmed = firstLine.TrimStart();
            int idx = trimmed.IndexOf(DialogHostStatusPrefix, StringComparison.Ordinal);
            if (idx < 0) return null;
            var tail = trimmed.Substring(idx + DialogHostStatusPrefix.Length).Trim();
            if (tail.Length == 0) return null;
            if (tail[0] == '0') return 0;
            if (tail[0] == '1') return 1;
            return null;
        }

        private static void RequestHostTerminate(Process p, bool redirectStandardInput)
        {
            // Without redirected stdin there is no pipe to write to, so nothing is sent; write
            // failures, such as a closed pipe after the host has exited, are swallowed.
            if (p == null || !redirectStandardInput) return;
            try
            {
                p.StandardInput.WriteLine("TERMINATE");
                p.StandardInput.Flush();
            }
            catch (InvalidOperationException)
            {
            }
            catch
            {
            }
        }

        public enum DialogMode
        {
            /// <summary>
            /// BuildArgs maps Open to "open", Save to "save" and every other value to "folder"; the
            /// alias members below share these values, so they produce the same arguments.
            /// </summary>
            Open = 0,
            Save = 1,
            Folder = 2,
            // 040's names of the same modes.
            FILE_OPEN = Open,
            FileOpen = Open,
            PickFile = Open,
            FileSave = Save,
            PickFolder = Folder,
        }

        /// <summary>
        /// Each non-empty string property becomes a quoted command-line argument in BuildArgs; null
        /// or empty ones are left off.
        /// </summary>
        public sealed class DialogRequest
        {
            // Mode: Open=0, Save=1, Folder=2
            public DialogMode Mode { get; set; }

            // 例如: "*.nvproj|*.nvproj" 或 "MFE 配置(*.ini)|*.ini|所有文件(*.*)|*.*"
            public string Filter { get; set; }

            // 初始目录(用于保存/打开)
            public string InitialDirectory { get; set; }

            // 默认文件名(用于保存)
            public string FileName { get; set; }

            // 默认扩展名(用于保存场景,如 "nvproj")
            public string DefaultExt { get; set; }

            // 标题
            public string Title { get; set; }

            // 是否允许多选(Open)
            public bool MultiSelect { get; set; }
        }

        public sealed class DialogHostResult
        {
            public bool Ok { get; set; }
            /// <summary>
            /// Null when Ok is false in the single-path call; the multi-path call can return an
            /// empty array.
            /// </summary>
            public string[] SelectedPaths { get; set; }
        }

        /// <summary>
        /// Blocks the calling thread until the host has finished; the owner window handle is read
        /// on the WPF dispatcher thread if needed.
        /// </summary>
        public static bool TryShow(DialogRequest req, out string selectedPath)
        {
            return TryShowCore(req, GetOwnerHwndMarshaled(), out selectedPath);
        }

        private static bool TryShowCore(DialogRequest req, long ownerHwnd, out string selectedPath)
        {
            // Left null on every failure path, including a missing host, a busy session or a
            // failed start.
            selectedPath = null;

            string hostPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FileDialogHost.exe");
            if (!File.Exists(hostPath))
                return false;

            // Fails at once instead of waiting when another session holds the flag; the outer
            // finally releases the session only after a successful enter.
            if (!TryEnterExclusiveDialogHostSession())
            {
                selectedPath = null;
                return false;
            }

            try
            {
                string args = BuildArgs(req, ownerHwnd);

                // All three streams are redirected: stdin carries TERMINATE, stdout carries the
                // result lines, and stderr is drained. UTF-8 is set so non-ASCII paths decode
                // correctly.
                var psi = new ProcessStartInfo
                {
                    FileName = hostPath,
                    Arguments = args,
                    UseShellExecute = false,
                    RedirectStandardInput = true,

                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true,
                    StandardOutputEncoding = Encoding.UTF8,
                    StandardErrorEncoding = Encoding.UTF8
                };

                var p = Process.Start(psi);
                // The outer finally still releases the session on this early return.
                if (p == null)
                    return false;

                // Every branch below reaches the inner finally, which decrements the counter
                // again.
                Interlocked.Increment(ref _activeHostCount);
                // Set to true once ScheduleDialogHostCleanup owns disposal of the process, so the
                // inner finally must not dispose it as well.
                bool _disposeByReactivate = false;
                try
                {
                    try 
                    { 
                        AllowSetForegroundWindow(p.Id); 
                    }
                    catch { }

                    
                // Reading stderr to its end in the background keeps the host from stalling on a
                // full stderr pipe.
                var stderrTask = p.StandardError.ReadToEndAsync();
                // 首行读取放到线程池,宿主提前退出时不再等待。
                StreamReader stdout = p.StandardOutput;
                Task<string> firstLineTask = Task.Run(() =>
                {
                    try
                    {
                        return stdout.ReadLine();
                    }
                    catch
                    {
                        return null;
                    }
                });
                // Polls every 15 ms until the first line arrives or the host has exited.
                while (!firstLineTask.IsCompleted && !p.HasExited)
                
                    System.Threading.Thread.Sleep(15);
                firstLineTask.Wait();
                // A faulted read yields null, which leads to the exit-code fallback.
                var first = firstLineTask.Status == TaskStatus.RanToCompletion
                    ? firstLineTask.Result
                    : null;

                int? intent = ExtractIntent(first);
                if (intent.HasValue)
                {
                    // Dismissed: the rest of stdout is drained in the background, cleanup and
                    // reactivation are scheduled, and the call reports no selection.
                    if (intent.Value == 0)
                    {
                        _disposeByReactivate = true;
                        Task.Run(() =>
                        {
                            try
                            {
                                while (stdout.ReadLine() != null)
                                {
                                }
                            }
                            catch
                            {
                            }
                        });
                        ScheduleDialogHostCleanup(p, stderrTask);
                        RequestHostTerminate(p, psi.RedirectStandardInput);
                        selectedPath = null;
                        return false;
                    }
                    // Paths follow: trimmed, non-empty lines are collected until the end marker or
                    // end of stream, and only the first is returned. E.g. "C:\a.txt", "",
                    // "C:\b.txt", END gives ["C:\a.txt", "C:\b.txt"] and returns "C:\a.txt" with
                    // true.
                    if (intent.Value == 1)
                    {
                        _disposeByReactivate = true;
                        ScheduleDialogHostCleanup(p, stderrTask);
                        var lines = new List<string>();
                        try
                        {
                            string line;
                            while ((line = stdout.ReadLine()) != null)
                            {
                                var t = line.Trim();
                                if (t.Length == 0)
                                    continue;
                                if (string.Equals(t, DialogHostEndMarker, StringComparison.Ordinal))
                                    break;
                                lines.Add(t);
                            }
                        }
                        catch
                        {
                        }
                        selectedPath = lines.FirstOrDefault();
                        RequestHostTerminate(p, psi.RedirectStandardInput);
                        return !string.IsNullOrEmpty(selectedPath);
                    }
                }

                // 非 dismissed/path 协议行或未命中首行分支:等子进程退出再读剩余
                {
                    // Fallback when the first line carries no intent: wait for the host to exit,
                    // then read what is left of stdout only when the exit code is 1.
                    p.WaitForExit();
                    _ = string.Empty;

                    string output = string.Empty;
                    if (p.ExitCode == 1)
                    {
                        try
                        {
                            var sb = new StringBuilder();
                            if (!string.IsNullOrEmpty(first))
                                sb.AppendLine(first);
                            string line2;
                            while ((line2 = p.StandardOutput.ReadLine()) != null)
                                sb.AppendLine(line2);
                            output = sb.ToString();
                            // Waits at most 5 s for stderr; its text is discarded.
                            Task.WaitAll(new[] { stderrTask }, 5000);
                            _ = stderrTask.Result;
                        }
                        catch
                        {
                        }
                    }
                    else
                    stderrTask.ContinueWith(
                        t =>
                        {
                            // Reading the exception marks it as observed, so a failed stderr read
                            // does not surface as an unobserved task exception.
                            _ = t.Exception;
                        },
                        TaskContinuationOptions.OnlyOnFaulted);

                    if (p.ExitCode == 1)
                    {
                        // The first non-empty line, trimmed, is the path; e.g. output
                        // "\r\nC:\x.ini  \r\n" yields "C:\x.ini".
                        selectedPath = (output ?? string.Empty).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries)
                            .FirstOrDefault();
                        if (selectedPath != null) selectedPath = selectedPath.Trim();
                        return !string.IsNullOrEmpty(selectedPath);
                    }
                    // Any exit code other than 1 counts as no selection.
                    return false;
                }
                }
                finally
                {
                    Interlocked.Decrement(ref _activeHostCount);
                    // Disposed here only when no background cleanup took over the process.
                    if (!_disposeByReactivate)
                    {
                        try
                        {
                            p.Dispose();
                        }
                        catch { }
                    }
                }
            }
            finally
            {
                // Runs on every path after a successful enter, including early returns and
                // exceptions, so the next dialog can start.
                ExitExclusiveDialogHostSession();
            }
        }

        /// <summary>
        /// The owner handle is captured before moving to the thread pool. A success becomes a
        /// one-element array; a failure leaves SelectedPaths null.
        /// </summary>
        public static Task<DialogHostResult> TryShowAsync(DialogRequest req)
        {
            long ownerHwnd = GetOwnerHwndMarshaled();
            return Task.Run(() =>
            {
                string selectedPath;
                bool ok = TryShowCore(req, ownerHwnd, out selectedPath);
                return new DialogHostResult
                {
                    Ok = ok,
                    SelectedPaths = ok ? new[] { selectedPath } : null
                };
            });
        }

        /// <summary>
        /// Uses the same protocol as TryShowCore but returns every path. A missing host, a busy
        /// session or a failed start returns Ok=false with SelectedPaths null.
        /// </summary>
        public static Task<DialogHostResult> TryShowMultiAsync(DialogRequest req)
        {
            long ownerHwnd = GetOwnerHwndMarshaled();
            return Task.Run(() =>
            {
                var result = new DialogHostResult { Ok = false };

                string hostPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FileDialogHost.exe");
                if (!File.Exists(hostPath))
                    return result;

                if (!TryEnterExclusiveDialogHostSession())
                    return result;

                try
                {
                string args = BuildArgs(req, ownerHwnd);

                var psi = new ProcessStartInfo
                {
                    FileName = hostPath,
                    Arguments = args,
                    UseShellExecute = false,
                    RedirectStandardInput = true,

                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true,
                    StandardOutputEncoding = Encoding.UTF8,
                    StandardErrorEncoding = Encoding.UTF8
                };

                var p = Process.Start(psi);
                if (p == null)
                    return result;

                Interlocked.Increment(ref _activeHostCount);
                bool _disposeByReactivate = false;
                try
                {
                    try { AllowSetForegroundWindow(p.Id); } catch { }

                    var stderrTask = p.StandardError.ReadToEndAsync();

                    StreamReader stdout = p.StandardOutput;
                    Task<string> firstLineTask = Task.Run(() =>
                    {
                        try
                        {
                            return stdout.ReadLine();
                        }
                        catch
                        {
                            return null;
                        }
                    });
                    while (!firstLineTask.IsCompleted && !p.HasExited)

                        System.Threading.Thread.Sleep(15);
                    firstLineTask.Wait();
                    var first =firstLineTask.Status == TaskStatus.RanToCompletion ? firstLineTask.Result : null;

                    int? intent = ExtractIntent(first);
                    if (intent.HasValue)
                    {
                        // Dismissed: returns Ok=false with SelectedPaths still null.
                        if (intent.Value == 0)
                        {
                            _disposeByReactivate = true;
                            Task.Run(() =>
                            {
                                try
                                {
                                    while (stdout.ReadLine() != null)
                                    {
                                    }
                                }
                                catch
                                {
                                }
                            });
                            ScheduleDialogHostCleanup(p, stderrTask);
                            RequestHostTerminate(p, psi.RedirectStandardInput);
                            return result;
                        }
                        // Ok is true only when at least one path was read. SelectedPaths is set
                        // even when it is an empty array.
                        if (intent.Value == 1)
                        {
                            _disposeByReactivate = true;
                            ScheduleDialogHostCleanup(p, stderrTask);
                            var paths = new List<string>();
                            try
                            {
                                string line;
                                while ((line = stdout.ReadLine()) != null)
                                {
                                    var t = line.Trim();
                                    if (t.Length == 0)
                                        continue;
                                    if (string.Equals(t, DialogHostEndMarker, StringComparison.Ordinal))
                                        break;
                                    paths.Add(t);
                                }
                            }
                            catch
                            {
                            }
                            result.Ok = paths.Count > 0;
                            result.SelectedPaths = paths.ToArray();
                            RequestHostTerminate(p, psi.RedirectStandardInput);
                            return result;
                        }
                    }

                    {
                        // Unlike TryShowCore, stdout is read to its end before WaitForExit, and
                        // the lines are kept in rest for the exit-code check below.
                        var rest = new StringBuilder();
                        try
                        {
                            string restLine;
                            while ((restLine = p.StandardOutput.ReadLine()) != null)
                                rest.AppendLine(restLine);
                        }
                        catch
                        {
                        }
                        p.WaitForExit();
                        _ = string.Empty;

                        string output = string.Empty;
                        if (p.ExitCode == 1)
                        {
                            try
                            {
                                var sb = new StringBuilder();
                                if (!string.IsNullOrEmpty(first))
                                    sb.AppendLine(first);
                                // The first line and the already-read rest form the output; the
                                // following loop finds the reader already at its end.
                                sb.Append(rest);
                                string line;
                                while ((line = p.StandardOutput.ReadLine()) != null)
                                    sb.AppendLine(line);
                                output = sb.ToString();
                                Task.WaitAll(new[] { stderrTask }, 5000);
                                _ = stderrTask.Result;
                            }
                            catch
                            {
                            }
                        }
                        else
                        stderrTask.ContinueWith(
                            t =>
                            {
                                _ = t.Exception;
                            },
                            TaskContinuationOptions.OnlyOnFaulted);

                        // Exit codes other than 1 leave Ok false and SelectedPaths null.
                        if (p.ExitCode != 1)
                            return result;

                        // Every trimmed, non-empty line is a path, e.g. "C:\a\r\n\r\n C:\b \n"
                        // gives ["C:\a", "C:\b"].
                        var paths = (output ?? string.Empty)
                            .Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries)
                            .Select(s => s.Trim())
                            .Where(s => !string.IsNullOrEmpty(s))
                            .ToArray();

                        result.Ok = paths.Length > 0;
                        result.SelectedPaths = paths;
                        return result;
                    }
                }
                finally
                {
                    Interlocked.Decrement(ref _activeHostCount);
                    if (!_disposeByReactivate)
                    {
                        try
                        {
                            p.Dispose();
                        }
                        catch { }
                    }
                }
                }
                finally
                {
                    ExitExclusiveDialogHostSession();
                }
            });
        }

        public static Task<DialogHostResult> TryShowFolderAsync(DialogRequest req)
        {
            // Changes the caller's request object itself before delegating to the single-path
            // call.
            req.Mode = DialogMode.Folder;
            return TryShowAsync(req);
        }

        private static string BuildArgs(DialogRequest req, long ownerHwnd)
        {
            // E.g. Mode Save, Filter "*.ini|*.ini", all other strings null, MultiSelect false and
            // ownerHwnd 0 produce: --mode save --filter "*.ini|*.ini".
            var sb = new StringBuilder();
            sb.Append("--mode ")
              .Append(req.Mode == DialogMode.Open ? "open" : (req.Mode == DialogMode.Save ? "save" : "folder"));

            AppendArg(sb, "filter", req.Filter);
            AppendArg(sb, "initialDir", req.InitialDirectory);
            AppendArg(sb, "fileName", req.FileName);
            AppendArg(sb, "defaultExt", req.DefaultExt);
            AppendArg(sb, "title", req.Title);

            // 多选
            if (req.MultiSelect)
                sb.Append(" --multi true");

            // A zero handle, from no window or a failure, sends no owner argument.
            if (ownerHwnd != 0)
                sb.Append(" --ownerHwnd ").Append(ownerHwnd.ToString());

            return sb.ToString();
        }

        /// <summary>
        /// Prefers the first active window of the WPF application, then MainWindow. Returns 0 when
        /// there is no application or window, when the handle is not yet created, or on any
        /// exception, e.g. access from a thread other than the dispatcher thread.
        /// </summary>
        private static long GetOwnerHwnd()
        {
            try
            {
                var app = System.Windows.Application.Current;
                if (app == null) return 0;

                System.Windows.Window owner = null;
                foreach (System.Windows.Window w in app.Windows)
                {
                    if (w != null && w.IsActive)
                    {
                        owner = w;
                        break;
                    }
                }
                if (owner == null)
                    owner = app.MainWindow;
                if (owner == null) return 0;

                var hwnd = new WindowInteropHelper(owner).Handle;
                return hwnd.ToInt64();
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Calls GetOwnerHwnd directly on the dispatcher thread or when there is no dispatcher;
        /// otherwise it blocks on a synchronous dispatcher Invoke. Any failure gives 0.
        /// </summary>
        private static long GetOwnerHwndMarshaled()
        {
            try
            {
                var app = System.Windows.Application.Current;
                if (app?.Dispatcher == null)
                    return GetOwnerHwnd();

                if (app.Dispatcher.CheckAccess())
                    return GetOwnerHwnd();

                return app.Dispatcher.Invoke(() => GetOwnerHwnd());
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Takes ownership of the process: waits up to 8 s for the stderr read and up to 120 s for
        /// the process to exit, then always disposes the process and asks the main window to
        /// reactivate.
        /// </summary>
        private static void ScheduleDialogHostCleanup(Process process, Task stderrReadTask)
        {
            Task.Run(() =>
            {
                try
                {
                    try
                    {
                        stderrReadTask.Wait(8000);
                    }
                    catch
                    {
                    }
                    try
                    {
                        process.WaitForExit(120000);
                    }
                    catch
                    {
                    }
                }
                catch
                {
                }
                finally
                {
                    try
                    {
                        process.Dispose();
                    }
                    catch { }

                    TryReactivateMainWindow();
                }
            });
        }

        /// <summary>
        /// Only queues Activate and Focus on the main window's dispatcher and returns at once;
        /// failures are ignored.
        /// </summary>
        private static void TryReactivateMainWindow()
        {
            try
            {
                var app = System.Windows.Application.Current;
                var main = app?.MainWindow;
                if (main == null)
                    return;

                var disp = main.Dispatcher;
                if (disp == null)
                    return;
                disp.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        main.Activate();
                        main.Focus();
                    }
                    catch
                    {
                    }
                }));
            }
            catch
            {
            }
        }

        /// <summary>
        /// 全局同一时间仅一个对话框宿主在跑。
        /// </summary>
        private static bool TryEnterExclusiveDialogHostSession()
        {
            // Sets 0 to 1 atomically; true only for the caller that saw 0.
            return Interlocked.CompareExchange(ref _exclusiveDialogHostSession, 1, 0) == 0;
        }

        private static void ExitExclusiveDialogHostSession()
        {
            // Resets the flag unconditionally; it is called only from the finally blocks that
            // follow a successful enter.
            Interlocked.Exchange(ref _exclusiveDialogHostSession, 0);
        }

        /// <summary>
        /// 有对话框宿主会话或宿主线程在跑,或已有 FileDialogHost.exe 进程时返回 true。
        /// </summary>
        internal static bool IsDialogHostLikelyRunning()
        {
            // A compare-exchange that swaps 0 for 0 acts as an atomic read of the flag.
            if (Interlocked.CompareExchange(ref _exclusiveDialogHostSession, 0, 0) != 0)
                return true;
            if (Interlocked.CompareExchange(ref _activeHostCount, 0, 0) > 0)
                return true;
            try
            {
                // Also counts host processes this client did not start or no longer tracks.
                return Process.GetProcessesByName("FileDialogHost").Any();
            }
            catch
            {
                // When process enumeration fails it reports running, so a caller such as the
                // overlay's force-close check does not close early.
                return true;
            }
        }

        private static void AppendArg(StringBuilder sb, string key, string value)
        {
            // Null or empty values add no argument at all.
            if (string.IsNullOrEmpty(value)) return;
            sb.Append(" --").Append(key).Append(" ").Append(Quote(value));
        }

        /// <summary>
        /// Backslashes that come before a quote are doubled and the quote is escaped, e.g. x\"y
        /// becomes x\\\"y. Trailing backslashes are doubled so the closing quote stays unescaped,
        /// e.g. C:\dir\ becomes "C:\dir\\".
        /// </summary>
        private static string Quote(string s)
        {
            // Windows 命令行引号转义
            s = Regex.Replace(s, @"(\\*)""", "$1$1\\\"");
            s = Regex.Replace(s, @"(\\+)$", "$1$1");
            return "\"" + s + "\"";
        }
    }
}
