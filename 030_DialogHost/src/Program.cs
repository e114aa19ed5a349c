/*
 * Shows one Windows file-open, file-save or folder-picker dialog, chosen by command-line
 * arguments, and reports the result on standard output to the process that launched it. Main
 * parses "--key value" arguments and starts a stdin listener that kills the process on "TERMINATE"
 * or end of input. It then builds a near-invisible top-most owner form and hands off to one of
 * three Run*Dialog methods. Each of those methods starts a DialogTopMostKeeper thread that keeps
 * raising or lowering this process's popup windows, depending on which process owns the foreground
 * window. Output is a status line ending in 0 or 1; on accept, the chosen paths follow one per
 * line, then the END marker. The exit code is 1 for accept and 0 for cancel, 2 for a bad mode, and
 * 3 for an exception escaping Main.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;

namespace DialogHost
{
    internal static class Program
    {
        /// <summary>
        /// A status line is this prefix plus the digit from EmitDialogHostStatus, e.g.
        /// "__DIALOGHOST__:1", so a reader of stdout can tell it apart from path lines.
        /// </summary>
        private const string DialogHostStatusPrefix = "__DIALOGHOST__:";
        /// <summary>
        /// Written only on the accept path, after the last path line; a cancel produces the status
        /// line alone with no END marker.
        /// </summary>
        private const string DialogHostEndMarker = "__DIALOGHOST__:END";

        /// <summary>
        /// EnumWindows calls the callback for each top-level window until the callback returns
        /// false; the callback in ApplyZOrderToProcessWindowsWithClass always returns true, so
        /// every window is visited.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "EnumWindows")]
        private static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "GetClassName", CharSet = CharSet.Unicode)]
        private static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll", EntryPoint = "IsWindowVisible")]
        private static extern bool IsWindowVisible(IntPtr hWnd);

        /// <summary>
        /// The returned thread id is ignored everywhere here; callers use only the process id
        /// written to the out parameter.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

        /// <summary>
        /// Called with SWP_NOMOVE, SWP_NOSIZE and SWP_NOACTIVATE, so only the Z-order changes; the
        /// zero position and size arguments are ignored.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowPos", SetLastError = true)]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter,
            int X, int Y, int cx, int cy, uint uFlags);

        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
        private static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// With GWLP_HWNDPARENT, this call sets the owner of a top-level window rather than a child
        /// parent.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtrW", SetLastError = true)]
        private static extern IntPtr SetWindowLongPtr(HandleRef hWnd, int nIndex, IntPtr dwNewLong);

        private const uint SWP_NOMOVE = 0x0002;
        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOACTIVATE = 0x0010;
        private const int GWLP_HWNDPARENT = -8;

        private static readonly object _diagLock = new object();
        private static string DiagLogPath
        {
            get { return Path.Combine(Path.GetTempPath(), "dialoghost_diag.log"); }
        }
        private static void DiagLog(string message)
        {
        }

        /// <summary>
        /// Called from the listener thread while the main thread may still be blocked inside a
        /// modal dialog. Flushing first lets lines already written reach the parent; Kill then ends
        /// the process at once. The code argument reaches only the Environment.Exit fallback, which
        /// runs only if Kill throws.
        /// </summary>
        private static void FastExit(int code = 0)
        {
            try
            {
                DiagLog("FastExit code=" + code.ToString());
                Console.Out.Flush();
                Console.Error.Flush();
            }
            catch
            {
            }

            // Use Process.Kill for immediate termination from another thread.
            try
            {
                DiagLog("Process.GetCurrentProcess().Kill();");
                Process.GetCurrentProcess().Kill();
            }
            catch
            {
                Environment.Exit(code);
            }
        }

        /// <summary>
        /// Reads stdin on a background thread; a trimmed "TERMINATE" line in any case, end of
        /// input, or a read exception all call FastExit(0). Any other line is ignored. This lets
        /// the parent dismiss a dialog that is still open.
        /// </summary>
        private static void StartTerminateListener()
        {
            DiagLog("terminate listener thread starting");
            var t = new Thread(() =>
            {
                try
                {
                    using (var stdin = Console.OpenStandardInput())
                    using (var reader = new StreamReader(stdin, Encoding.UTF8))
                    {
                        for (;;)
                        {
                            var line = reader.ReadLine();
                            // ReadLine returns null when the stream ends, e.g. when the parent
                            // closes its pipe or exits, so the dialog does not outlive its caller.
                            if (line == null)
                            {
                                DiagLog("terminate listener: stdin closed");
                                FastExit(0);
                                return;
                            }
                            // Surrounding whitespace is dropped, so a line such as " terminate "
                            // also matches below.
                            var trimmed = line.Trim();
                            DiagLog("terminate listener: recv='" + trimmed + "'");
                            if (string.Equals(trimmed, "TERMINATE", StringComparison.OrdinalIgnoreCase))
                            {
                                DiagLog("terminate listener: got TERMINATE");
                                FastExit(0);
                                return;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    DiagLog("terminate listener exception " + ex.GetType().Name + ": " + ex.Message);
                    FastExit(0);
                }
            });
            // A background thread does not keep the process alive, so Environment.Exit in Main is
            // not held up by a pending ReadLine.
            t.IsBackground = true;
            t.Start();
        }

        /// <summary>
        /// Writes one status line, such as "__DIALOGHOST__:0". Exceptions are swallowed, so a
        /// broken stdout cannot stop the caller from returning its exit code. Setting UTF-8 here
        /// also covers the path lines that follow on the accept path.
        /// </summary>
        private static void EmitDialogHostStatus(int exitCodeIntent)
        {
            try
            {
                DiagLog("EmitDialogHostStatus intent=" + exitCodeIntent.ToString());
                Console.OutputEncoding = Encoding.UTF8;
                // exitCodeIntent: 0=cancel, 1=accept
                Console.WriteLine(DialogHostStatusPrefix + exitCodeIntent.ToString());
                Console.Out.Flush();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Windows Forms common dialogs and the COM file dialog need the calling thread to be in a
        /// single-threaded apartment.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            try
            {
                // Started before parsing, so TERMINATE or a closed stdin works at every stage,
                // including while a dialog is modal.
                StartTerminateListener();
                DiagLog("Main start, argsLen=" + (args != null ? args.Length : 0).ToString());
                var opts = ParseArgs(args);
                string mode;
                // Keys are matched case-insensitively by ParseArgs, but the mode value is compared
                // exactly: "--Mode open" is accepted, while "--mode Open" exits with 2.
                if (!opts.TryGetValue("mode", out mode) || (mode != "open" && mode != "save" && mode != "folder"))
                {
                    DiagLog("Main invalid mode, killing. mode=" + (opts.ContainsKey("mode") ? opts["mode"] : "null"));
                    // Exits before any status line is written, so the parent sees no
                    // __DIALOGHOST__ output for a bad mode.
                    Environment.Exit(2);
                }

                string filter, initialDir, fileName, defaultExt, title, ownerHwnd, multiStr;
                opts.TryGetValue("filter", out filter);
                opts.TryGetValue("initialDir", out initialDir);
                opts.TryGetValue("fileName", out fileName);
                opts.TryGetValue("defaultExt", out defaultExt);
                opts.TryGetValue("title", out title);
                opts.TryGetValue("ownerHwnd", out ownerHwnd);
                opts.TryGetValue("multi", out multiStr);

                // Accepts "true" in any case or "1"; a bare "--multi" with no value also becomes
                // "true" through ParseArgs, and any other value means false.
                var multi = string.Equals(multiStr, "true", StringComparison.OrdinalIgnoreCase) || multiStr == "1";

                // Owner window handle (optional)
                IWin32Window owner = null;
                long ownerHwndLong = 0;
                if (!string.IsNullOrWhiteSpace(ownerHwnd))
                {
                    // Parsed as a decimal number, e.g. "--ownerHwnd 132456". An unparsable value
                    // or 0 leaves owner null and ownerHwndLong 0, so the top-most form becomes the
                    // dialog owner.
                    if (long.TryParse(ownerHwnd, out ownerHwndLong) && ownerHwndLong != 0)
                    {
                        owner = new WindowWrapper(new IntPtr(ownerHwndLong));
                    }
                }

                // Sanitize initialDir
                if (!string.IsNullOrWhiteSpace(initialDir) && !Directory.Exists(initialDir))
                {
                    // A path that does not exist is dropped, so the dialogs open at their own
                    // default folder.
                    initialDir = null;
                }

                // Always-on-top owner for dialog Z-order.
                // One off-screen form (opacity 0.01, no taskbar entry) owns the dialogs, and a
                // background keeper thread re-applies TOPMOST / NOTOPMOST to the popup windows of
                // this process while a dialog is running: TOPMOST while this process or the owner
                // window's process is in the foreground, NOTOPMOST otherwise.
                Form topMost = CreateTopMostOwnerForm(ownerHwndLong);

                // When the caller supplied a handle, the file dialogs are owned by that window
                // directly; the top-most form still exists and is nudged before each dialog.
                IWin32Window dialogOwner = owner ?? (IWin32Window)topMost;

                // 2 would remain only if no branch ran, which the mode check above rules out.
                int exitCode = 2;
                try
                {
                    DiagLog("Main mode=" + mode + ", multi=" + multi.ToString() + ", title=" + title);
                    if (mode == "open")
                    {
                        exitCode = RunOpenDialog(multi, filter, initialDir, title, dialogOwner, topMost);
                    }
                    else if (mode == "save")
                    {
                        exitCode = RunSaveDialog(filter, initialDir, fileName, defaultExt, title, dialogOwner, topMost);
                    }
                    else if (mode == "folder")
                    {
                        // Folder mode gets the raw caller owner, possibly null, and the form
                        // separately; RunFolderDialog picks its parent window from them itself.
                        exitCode = RunFolderDialog(title, initialDir, owner, topMost);
                    }
                }
                finally
                {
                    // Runs even when a dialog method throws, before the outer catch exits with 3.
                    try { if (topMost != null) topMost.Hide(); } catch { }
                }

                DiagLog("Main finishing, exitCode=" + exitCode.ToString());
                Environment.Exit(exitCode);
            }
            catch
            {
                DiagLog("Main catch fatal, killing");
                // Any exception escaping argument handling, form creation or the file dialog
                // methods ends here; a status line may or may not have been written before it.
                Environment.Exit(3);
            }
        }

        /// <summary>
        /// Configures an OpenFileDialog and starts the keeper before the modal call, because
        /// ShowDialog blocks this thread until the dialog closes. It returns 1 on OK and 0
        /// otherwise. For two selected files, stdout gets the status line, two path lines and END.
        /// Leaving the using block disposes the keeper, which stops its thread.
        /// </summary>
        private static int RunOpenDialog(bool multi, string filter, string initialDir, string title, IWin32Window dialogOwner, Form topMostOwner)
        {
            using (var dlg = new OpenFileDialog())
            using (var keeper = new DialogTopMostKeeper(OwnerHwndForZOrder(dialogOwner)))
            {
                // Empty or whitespace arguments keep the dialog defaults. A malformed filter
                // string makes the Filter setter throw ArgumentException, which surfaces in Main
                // as exit code 3.
                if (!string.IsNullOrWhiteSpace(filter)) dlg.Filter = filter;
                if (!string.IsNullOrWhiteSpace(initialDir)) dlg.InitialDirectory = initialDir;
                if (!string.IsNullOrWhiteSpace(title)) dlg.Title = title;
                dlg.Multiselect = multi;
                keeper.Start();
                NudgeTopMostOwner(topMostOwner);
                DiagLog("open: before ShowDialog (multiselect=" + multi.ToString() + ")");
                var dialogResult = dialogOwner != null ? dlg.ShowDialog(dialogOwner) : dlg.ShowDialog();
                DiagLog("open: after ShowDialog result=" + dialogResult.ToString());

                if (dialogResult != DialogResult.OK)
                {
                    DiagLog("open: cancel path");
                    EmitDialogHostStatus(0);
                    return 0;
                }

                EmitDialogHostStatus(1);
                Console.OutputEncoding = Encoding.UTF8;
                // With Multiselect, FileNames holds every selection and empty entries are skipped;
                // otherwise the single FileName is written, with null printed as an empty line.
                if (dlg.Multiselect && dlg.FileNames != null && dlg.FileNames.Length > 0)
                {
                    foreach (var f in dlg.FileNames)
                    {
                        if (!string.IsNullOrEmpty(f)) Console.WriteLine(f);
                    }
                }
                else
                {
                    Console.WriteLine(dlg.FileName ?? string.Empty);
                }
                // The marker closes the path list, so the reader knows it is complete without
                // waiting for the process to exit.
                Console.WriteLine(DialogHostEndMarker);
                Console.Out.Flush();

                DiagLog("open: wrote END marker, returning ok");
                return 1;
            }
        }

        /// <summary>
        /// Follows the same output protocol as RunOpenDialog but always writes exactly one path
        /// line before END.
        /// </summary>
        private static int RunSaveDialog(string filter, string initialDir, string fileName, string defaultExt, string title, IWin32Window dialogOwner, Form topMostOwner)
        {
            using (var dlg = new SaveFileDialog())
            using (var keeper = new DialogTopMostKeeper(OwnerHwndForZOrder(dialogOwner)))
            {
                if (!string.IsNullOrWhiteSpace(filter)) dlg.Filter = filter;
                if (!string.IsNullOrWhiteSpace(initialDir)) dlg.InitialDirectory = initialDir;
                if (!string.IsNullOrWhiteSpace(fileName)) dlg.FileName = fileName;
                // AddExtension lets the dialog append DefaultExt to a name typed without an
                // extension; when defaultExt is absent, both properties keep their defaults.
                if (!string.IsNullOrWhiteSpace(defaultExt))
                {
                    dlg.AddExtension = true;
                    dlg.DefaultExt = defaultExt;
                }
                if (!string.IsNullOrWhiteSpace(title)) dlg.Title = title;
                keeper.Start();
                NudgeTopMostOwner(topMostOwner);
                DiagLog("save: before ShowDialog");
                var dialogResult = dialogOwner != null ? dlg.ShowDialog(dialogOwner) : dlg.ShowDialog();
                DiagLog("save: after ShowDialog result=" + dialogResult.ToString());

                if (dialogResult != DialogResult.OK)
                {
                    DiagLog("save: cancel path");
                    EmitDialogHostStatus(0);
                    return 0;
                }

                EmitDialogHostStatus(1);
                Console.OutputEncoding = Encoding.UTF8;
                Console.WriteLine(dlg.FileName ?? string.Empty);
                Console.WriteLine(DialogHostEndMarker);
                Console.Out.Flush();

                DiagLog("save: wrote END marker, returning ok");
                return 1;
            }
        }

        /// <summary>
        /// Uses the COM IFileOpenDialog in folder-picking mode instead of a Windows Forms dialog.
        /// Filter, fileName and multi do not apply here. Unlike the file modes, any exception is
        /// reported as a cancel (status 0, return 0) rather than reaching Main. The COM objects
        /// created here are released in the finally block.
        /// </summary>
        private static int RunFolderDialog(string title, string initialDir, IWin32Window owner, Form topMostOwner)
        {
            // Fire-and-forget warmup of the COM dialog class.
            ThreadPool.QueueUserWorkItem(delegate
            {
                WarmUpFolderDialog();
            });
            DiagLog("folder: warmup queued (title=" + title + ")");

            NativeMethods.IShellItem folderItem = null;
            NativeMethods.IFileOpenDialog dialog = null;
            try
            {
                // Given the raw caller owner; with no owner, the keeper's owner process id stays
                // 0, so only this process counts as "our side".
                using (var keeper = new DialogTopMostKeeper(OwnerHwndForZOrder(owner)))
                {
                    // Creates the COM object from its CLSID; the cast queries it for
                    // IFileOpenDialog, and a failure here throws into the catch below.
                    dialog = (NativeMethods.IFileOpenDialog)Activator.CreateInstance(
                        Type.GetTypeFromCLSID(NativeMethods.Guids.FileOpenDialog));

                    if (!string.IsNullOrWhiteSpace(title))
                        dialog.SetTitle(title);

                    if (!string.IsNullOrWhiteSpace(initialDir) && Directory.Exists(initialDir))
                    {
                        // This DllImport returns void with the default PreserveSig behaviour, so a
                        // failed lookup shows up here only as folderItem being null; SetFolder is
                        // then skipped.
                        NativeMethods.SHCreateItemFromParsingName(initialDir, IntPtr.Zero,
                            NativeMethods.Guids.ShellItem, out folderItem);
                        if (folderItem != null) dialog.SetFolder(folderItem);
                    }

                    // SetOptions replaces the option set with exactly these two flags: pick
                    // folders instead of files, and require the path to exist.
                    dialog.SetOptions(NativeMethods.FOS.FOS_PICKFOLDERS | NativeMethods.FOS.FOS_PATHMUSTEXIST);
                    // Parent order: the caller's window first, then the top-most form if its
                    // handle exists, otherwise no parent at all.
                    IntPtr parent = owner != null ? owner.Handle : (topMostOwner != null && topMostOwner.IsHandleCreated ? topMostOwner.Handle : IntPtr.Zero);
                    keeper.Start();
                    NudgeTopMostOwner(topMostOwner);
                    DiagLog("folder: before dialog.Show");
                    // Show blocks until the dialog closes and returns an HRESULT instead of
                    // throwing, because it is declared with PreserveSig; 0 means a folder was
                    // chosen.
                    int hr = dialog.Show(parent);
                    DiagLog("folder: after dialog.Show hr=" + hr.ToString());

                    // Any nonzero HRESULT, whether the user cancelled or a real error occurred, is
                    // reported as a cancel.
                    if (hr != 0)
                    {
                        DiagLog("folder: dialog.Show canceled/non-S_OK");
                        EmitDialogHostStatus(0);
                        return 0;
                    }

                    NativeMethods.IShellItem resultItem;
                    // Without PreserveSig, a failing HRESULT from GetResult throws a COMException,
                    // which is handled by the catch below.
                    dialog.GetResult(out resultItem);
                    DiagLog("folder: after dialog.GetResult resultItem=" + (resultItem != null).ToString());
                    if (resultItem == null)
                    {
                        DiagLog("folder: resultItem null");
                        EmitDialogHostStatus(0);
                        return 0;
                    }

                    IntPtr pszPath;
                    // FILESYSPATH asks for a file-system path; for an item without one, the call
                    // fails and throws, which ends in a cancel status.
                    resultItem.GetDisplayName(NativeMethods.SIGDN.FILESYSPATH, out pszPath);
                    DiagLog("folder: GetDisplayName ptr=" + (pszPath != IntPtr.Zero).ToString());
                    // The shell allocates the string with the COM task allocator, so it is copied
                    // into a managed string first and then freed with FreeCoTaskMem.
                    string folderPath = pszPath != IntPtr.Zero ? Marshal.PtrToStringUni(pszPath) : string.Empty;
                    if (pszPath != IntPtr.Zero) Marshal.FreeCoTaskMem(pszPath);

                    if (string.IsNullOrEmpty(folderPath))
                    {
                        DiagLog("folder: empty path");
                        EmitDialogHostStatus(0);
                        return 0;
                    }

                    // Return the user-selected folder path
                    EmitDialogHostStatus(1);
                    Console.OutputEncoding = Encoding.UTF8;
                    Console.WriteLine(folderPath ?? string.Empty);
                    Console.Out.Flush();
                    Console.WriteLine(DialogHostEndMarker);
                    Console.Out.Flush();

                    DiagLog("folder: wrote END marker, returning ok");
                    return 1;
                }
            }
            catch
            {
                DiagLog("folder: exception while running folder dialog");
                EmitDialogHostStatus(0);
                return 0;
            }
            finally
            {
                DiagLog("folder: finally releasing COM objects");
                // Runs on every exit path, including the early returns inside the try block; each
                // release is guarded so one failure does not skip the next.
                if (folderItem != null) { try { Marshal.ReleaseComObject(folderItem); } catch { } }
                if (dialog != null) { try { Marshal.ReleaseComObject(dialog); } catch { } }
            }
        }

        // -----------------------------------------------------------------
        // Z-order helpers: owner form + dialog popup keeper
        // -----------------------------------------------------------------

        // Class names of Win32 popup windows the dialogs use:
        //   #32770  = system dialog class (each dialog window + its controls)
        //   #32768  = context menu
        //   ComboLBox, Auto-Suggest Dropdown = host combo dropdowns
        private static readonly string[] PopupWindowClasses = new string[]
        {
            "#32770",
            "#32768",
            "ComboLBox",
            "Auto-Suggest Dropdown"
        };

        /// <summary>
        /// -1 and -2 are the SetWindowPos insert-after values that move a window into, or out of,
        /// the always-on-top band.
        /// </summary>
        private static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
        private static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);

        // Re-asserts the owner form as top-most and activates it before a dialog is shown.
        private static void NudgeTopMostOwner(Form form)
        {
            if (form == null || !form.IsHandleCreated) return;
            try
            {
                form.TopMost = true;
                form.Activate();
            }
            catch
            {
            }
        }

        // Returns the owner's HWND, or IntPtr.Zero when there is no owner or its handle
        // cannot be read.
        private static IntPtr OwnerHwndForZOrder(IWin32Window owner)
        {
            // The result feeds DialogTopMostKeeper; Zero there leaves the owner process id at 0,
            // which turns off the owner-process check.
            try
            {
                return owner != null ? owner.Handle : IntPtr.Zero;
            }
            catch
            {
                return IntPtr.Zero;
            }
        }

        // Build the always-on-top owner Form. Always creates a fresh form with the host exe icon
        // (off-screen, opacity 0.01, TopMost). ownerHwndLong, when non-zero, replaces the form's
        // owner with that HWND so the dialog stays tied to the calling application's window.
        private static Form CreateTopMostOwnerForm(long ownerHwndLong)
        {
            var form = new Form
            {
                ShowInTaskbar = false,
                FormBorderStyle = FormBorderStyle.None,
                StartPosition = FormStartPosition.Manual,
                Size = new Size(1, 1),
                Location = new Point(-20000, -20000),
                TopMost = true,
                // Near-invisible yet still a real backing window.
                Opacity = 0.01
            };

            // Copy the host .exe's icon onto the form.
            try
            {
                string exe = Application.ExecutablePath;
                if (!string.IsNullOrEmpty(exe))
                {
                    using (Icon appIcon = Icon.ExtractAssociatedIcon(exe))
                    {
                        if (appIcon != null)
                            form.Icon = (Icon)appIcon.Clone();
                    }
                }
            }
            catch
            {
            }

            form.CreateControl();
            // Override the owner now that CreateControl() has materialized the form's HWND.
            // SetWindowLongPtr is safe before Form.Show.
            if (ownerHwndLong != 0)
            {
                try
                {
                    IntPtr ownerHwnd = new IntPtr(ownerHwndLong);
                    // An owned window stays above its owner in Z-order, so the form, and dialogs
                    // owned by it, sit above the caller's window. If the call fails, the form
                    // keeps its default owner and is still shown.
                    SetWindowLongPtr(new HandleRef(form, form.Handle), GWLP_HWNDPARENT, ownerHwnd);
                }
                catch
                {
                }
            }

            // Showing the form makes it visible at 0.01 opacity so it can be activated and serve
            // as a dialog parent; Show returns immediately.
            form.Show();
            return form;
        }

        // Enumerate every visible window in our own process and call SetWindowPos to apply
        // TOPMOST or NOTOPMOST on those whose class name matches windowClass. Filtering by
        // process ID ensures we never touch any other app's windows.
        private static void ApplyZOrderToProcessWindowsWithClass(int processId, string windowClass, IntPtr insertAfter)
        {
            // The anonymous delegate only needs to live for this synchronous call, because
            // EnumWindows invokes it only before it returns.
            EnumWindows(delegate(IntPtr hwnd, IntPtr lParam)
            {
                if (!IsWindowVisible(hwnd)) return true;

                int ownerPid;
                GetWindowThreadProcessId(hwnd, out ownerPid);
                if (ownerPid != processId) return true;

                // A 256-character buffer holds any window class name; a zero length means the call
                // failed, and the window is skipped.
                var classBuf = new StringBuilder(256);
                int len = GetClassName(hwnd, classBuf, classBuf.Capacity);
                if (len <= 0) return true;
                // The match is ordinal and case-sensitive against the exact entries in
                // PopupWindowClasses.
                if (!string.Equals(classBuf.ToString(), windowClass, StringComparison.Ordinal))
                    return true;

                // The SetWindowPos result is ignored, and enumeration continues, so every visible
                // matching top-level window of this process is updated in one pass.
                SetWindowPos(hwnd, insertAfter, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_NOACTIVATE);
                return true;
            }, IntPtr.Zero);
        }

        /// <summary>
        /// Matches the native EnumWindows callback; returning false from it would stop the
        /// enumeration early.
        /// </summary>
        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        // Single dialog top-most keeper. Re-applies TOPMOST/NOTOPMOST to popup windows every
        // 100 ms while active, switching sides based on the foreground window:
        //   - foreground belongs to our process or the configured dialog owner -> TOPMOST
        //   - otherwise -> NOTOPMOST
        // The "owner process" guard ensures popups are unpinned as soon as another application
        // takes the foreground, so its windows can display over us.
        private sealed class DialogTopMostKeeper : IDisposable
        {
            private readonly int _pid = Process.GetCurrentProcess().Id;
            /// <summary>
            /// Stays 0 when no owner handle was given; IsOurSideActive then ignores the owner
            /// process.
            /// </summary>
            private readonly int _ownerPid;
            /// <summary>
            /// Volatile, so the keeper thread sees the flag cleared by Stop on another thread
            /// without relying on a cached value.
            /// </summary>
            private volatile bool _running;
            private Thread _thread;

            internal DialogTopMostKeeper(IntPtr ownerHwnd)
            {
                if (ownerHwnd != IntPtr.Zero)
                {
                    GetWindowThreadProcessId(ownerHwnd, out _ownerPid);
                }
            }

            /// <summary>
            /// A second call while the keeper is running starts no extra thread.
            /// </summary>
            public void Start()
            {
                if (_running) return;
                _running = true;
                _thread = new Thread(Run);
                _thread.IsBackground = true;
                _thread.Name = "DialogTopMostKeeper";
                _thread.Start();
            }

            /// <summary>
            /// Only clears the flag; the thread leaves its loop after finishing its current pass
            /// and 100 ms sleep.
            /// </summary>
            public void Stop()
            {
                _running = false;
            }

            /// <summary>
            /// The Join waits at most 50 ms, which is shorter than the loop's 100 ms sleep, so the
            /// thread can still be running after Dispose returns; as a background thread, it does
            /// not hold the process open.
            /// </summary>
            public void Dispose()
            {
                Stop();
                try
                {
                    if (_thread != null && _thread.IsAlive)
                    {
                        _thread.Join(50);
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Each pass picks one side for all four popup classes, which means four EnumWindows
            /// walks per pass. Example: if the user clicks another application, within about 100 ms
            /// the next pass finds a foreign foreground process and sets every matching popup to
            /// NOTOPMOST; clicking back on the dialog sets them TOPMOST again. Exceptions are
            /// swallowed so that one failed pass does not end the loop.
            /// </summary>
            private void Run()
            {
                while (_running)
                {
                    try
                    {
                        IntPtr insertAfter = IsOurSideActive() ? HWND_TOPMOST : HWND_NOTOPMOST;
                        foreach (string cls in PopupWindowClasses)
                        {
                            ApplyZOrderToProcessWindowsWithClass(_pid, cls, insertAfter);
                        }
                    }
                    catch
                    {
                    }
                    Thread.Sleep(100);
                }
            }

            private bool IsOurSideActive()
            {
                IntPtr foreground = GetForegroundWindow();
                // GetForegroundWindow can return Zero, e.g. while activation is switching; that
                // counts as not our side, so the popups are lowered.
                if (foreground == IntPtr.Zero) return false;
                int foregroundPid;
                GetWindowThreadProcessId(foreground, out foregroundPid);
                return foregroundPid == _pid
                    || (_ownerPid != 0 && foregroundPid == _ownerPid);
            }
        }

        // -----------------------------------------------------------------
        // Folder dialog support
        //
        // Vista-style Common File Dialog config (PICKFOLDERS + PATHMUSTEXIST). Multi-select is
        // not enabled on this config, so a multi=true request still returns a single result.
        // -----------------------------------------------------------------

        private sealed class WindowWrapper : IWin32Window
        {
            public WindowWrapper(IntPtr handle) { Handle = handle; }
            public IntPtr Handle { get; }
        }

        private static class NativeMethods
        {
            internal static class Guids
            {
                internal static readonly Guid FileOpenDialog = new Guid("DC1C5A9C-E88A-4DDE-A5A1-60F82A20AEF7");
                internal static readonly Guid ShellItem = new Guid("43826D1E-E718-42EE-BC55-A1E261C37BFE");
            }

            /// <summary>
            /// Only the two flags passed to SetOptions are declared; their values combine bitwise.
            /// </summary>
            [Flags]
            internal enum FOS : uint
            {
                FOS_PICKFOLDERS = 0x00000020,
                FOS_PATHMUSTEXIST = 0x00000800,
            }

            /// <summary>
            /// COM calls methods by vtable slot, so these declarations must keep the native order,
            /// starting with IModalWindow's Show; reordering or removing any line before a method
            /// that is called would invoke the wrong native method.
            /// </summary>
            [ComImport]
            [Guid("d57c7288-d4ad-4768-be02-9d969532d960")]
            [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
            internal interface IFileOpenDialog
            {
                /// <summary>
                /// PreserveSig returns the HRESULT as an int, so a cancel arrives as a value; the
                /// other methods throw a COMException on a failing HRESULT.
                /// </summary>
                [PreserveSig]
                int Show(IntPtr parent);
                void SetFileTypes(uint cFileTypes, IntPtr rgFilterSpec);
                void SetFileTypeIndex(uint iFileType);
                void GetFileTypeIndex(out uint piFileType);
                void Advise(IntPtr pfde, out uint pdwCookie);
                void Unadvise(uint dwCookie);
                void SetOptions(FOS fos);
                void GetOptions(out FOS pfos);
                void SetDefaultFolder(IShellItem psi);
                void SetFolder(IShellItem psi);
                void GetFolder(out IShellItem ppsi);
                void GetCurrentSelection(out IShellItem ppsi);
                void SetFileName([MarshalAs(UnmanagedType.LPWStr)] string pszName);
                void GetFileName([MarshalAs(UnmanagedType.LPWStr)] out string pszName);
                void SetTitle([MarshalAs(UnmanagedType.LPWStr)] string pszTitle);
                void SetOkButtonLabel([MarshalAs(UnmanagedType.LPWStr)] string pszText);
                void SetFileNameLabel([MarshalAs(UnmanagedType.LPWStr)] string pszLabel);
                void GetResult(out IShellItem ppsi);
                void AddPlace(IShellItem psi, int fdap);
                void SetDefaultExtension([MarshalAs(UnmanagedType.LPWStr)] string pszDefaultExtension);
                void Close(int hr);
                void SetClientGuid([In] ref Guid guid);
                void ClearClientData();
                void SetFilter(IntPtr pFilter);
            }

            /// <summary>
            /// Only the first three slots are declared, in native order, which is enough for the
            /// GetDisplayName call at slot three.
            /// </summary>
            [ComImport]
            [Guid("43826D1E-E718-42EE-BC55-A1E261C37BFE")]
            [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
            internal interface IShellItem
            {
                void BindToHandler(IntPtr pbc, Guid bhid, Guid riid, out IntPtr ppv);
                void GetParent(out IShellItem ppsi);
                void GetDisplayName(SIGDN sigdnName, out IntPtr ppszName);
            }

            /// <summary>
            /// Only the member used by RunFolderDialog is declared.
            /// </summary>
            internal enum SIGDN : uint
            {
                FILESYSPATH = 0x80058000u,
            }

            [DllImport("shell32.dll", EntryPoint = "SHCreateItemFromParsingName", CharSet = CharSet.Unicode)]
            internal static extern void SHCreateItemFromParsingName(
                [MarshalAs(UnmanagedType.LPWStr)] string pszPath,
                IntPtr pbc,
                [MarshalAs(UnmanagedType.LPStruct)] Guid riid,
                out IShellItem ppv);
        }

        // One-shot warm-up for the Vista-style COM dialog class. We do not keep the returned
        // object around.
        private static void WarmUpFolderDialog()
        {
            try
            {
                DiagLog("folder: WarmUpFolderDialog creating COM object");
                // Runs on a thread-pool thread; any failure is swallowed, so the warm-up never
                // affects the dialog that RunFolderDialog creates.
                var dialog = (NativeMethods.IFileOpenDialog)Activator.CreateInstance(
                    Type.GetTypeFromCLSID(NativeMethods.Guids.FileOpenDialog));
                dialog.SetOptions(NativeMethods.FOS.FOS_PICKFOLDERS);
                Marshal.ReleaseComObject(dialog);
                DiagLog("folder: WarmUpFolderDialog released COM object");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads "--key value" pairs into a dictionary whose keys ignore case. A key followed by
        /// another "--" argument, or by nothing, gets "true"; stray arguments without "--" are
        /// skipped; a repeated key keeps its last value. Example: ["--mode", "open", "--multi",
        /// "--title", "Pick"] gives mode=open, multi=true, title=Pick. A value that starts with
        /// "--" cannot be passed.
        /// </summary>
        private static Dictionary<string, string> ParseArgs(string[] args)
        {
            var dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i];
                if (a.StartsWith("--"))
                {
                    string key = a.Substring(2);
                    string value = "true";
                    if (i + 1 < args.Length && !args[i + 1].StartsWith("--"))
                    {
                        value = args[i + 1];
                        i++;
                    }
                    dict[key] = value;
                }
            }
            return dict;
        }
    }
}
