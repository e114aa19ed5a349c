/*
 * Backs the main window's bindings with commands for copying, zooming, language choice, help
 * pages, a cleanup tool and update checks, and keeps user choices in application settings and a
 * per-user registry key. The constructor links the device list view model to the copy
 * configuration and restores zoom and root directory when auto-save is on. Cleanup launches an
 * elevated helper tool and talks to it over two named pipes. A background thread reads progress
 * lines while the UI thread waits for the tool to connect and then shows a modal progress dialog;
 * usbLock guards the counters those two threads share. Update checks run once after the main
 * window starts loading and again on demand.
 */
#region

using DiscUtils;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Microsoft.Win32;
using Ellemex.Duplicate.Database;
using Ellemex.Duplicate.Helper;
using Ellemex.License;
using NorveBex.EllemexLicenseWrapper;
using NorveBex.Properties;
using NorveBex.Util;
using NorveBex.View;
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace NorveBex.ViewModel
{
    /// <summary>
    ///     This class contains properties that the main View can data bind to.
    ///     <para>
    ///         Use the <strong>mvvminpc</strong> snippet to add bindable properties to this ViewModel.
    ///     </para>
    ///     <para>
    ///         You can also use Blend to data bind with the tool's support.
    ///     </para>
    ///     <para>
    ///         See http://www.galasoft.ch/mvvm
    ///     </para>
    /// </summary>
    internal class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Registry path under HKEY_CURRENT_USER that holds the last announced update version; the
        /// getter and the setter both call CreateSubKey, so the key is created on first use.
        /// </summary>
        private const string KEY_SETTINGS = @"Software\Ellemex\USBxCOPY\";
        /// <summary>
        /// Suffix appended to the window title from the license tier, for example " Trial"; it
        /// stays empty when a licensed tier matches none of the cases in the constructor.
        /// </summary>
        public string Branding = "";
        private const string KeyLastShowUpdateVersion = "LastShowUpdateVersion";

        public ICommand ShowHelpCommand { get; } = new RelayCommand(() =>
        {
            MessageBox.Show("//TODO");
        });

        /// <summary>
        /// Guards uninstallCount and isInitialized, which the pipe thread writes and the cleanup
        /// command reads on the UI thread.
        /// </summary>
        private object usbLock = new object();

        /// <summary>
        /// Initializes a new instance of the MainViewModel class.
        /// </summary>
        public MainViewModel()
        {
            // Read first because the branch below uses it to decide whether the saved root
            // directory and zoom are restored.
            IsAutoSaveSettingOn = Settings.Default.IsAutoSaveSettingOn;
            USBListViewModel = new USBListViewModel();
            Config = new ConfigViewModel();

            // Enabled only while at least one port is listed; the final true makes the command
            // keep a strong reference to its lambdas.
            StartCopyCommand = new RelayCommand(async () =>
            {
                await USBListViewModel.StartCopy(Config);
            },
            () =>
            {
                return USBListViewModel.Ports.Count > 0;
            }, true);

            if (IsAutoSaveSettingOn)
            {
                // Restores the saved zoom and shows it as a percentage, so a saved factor of 1.5
                // reads "150%".
                Config.SetPath(Settings.Default.RootDir);
                zoomFactor = Settings.Default.zoomFactor;
                ZoomLevel = (zoomFactor / 1 * 100).ToString() + "%";
                RaisePropertyChanged("ZoomLevel");
            }
            else
            {
                // Without auto-save, zoom starts at the neutral factor 1 whatever was saved
                // before.
                zoomFactor = 1;
                ZoomLevel = "100%";
            }

            USBListViewModel.RefreshDevices();

            // Changes to the port list re-query the zoom commands, each of which needs at least
            // one port.
            USBListViewModel.Ports.CollectionChanged += Ports_CollectionChanged;

            // Hooked here and unhooked in the handler, so the automatic update check runs only
            // once.
            MainWindow.MainWindowLoading += MainWindow_MainWindowLoading;

            // Free licenses get their own suffix before the sub-brand is consulted.
            if (EllemexLicenseManager.Instance.IsFree())
            {
                Branding = " Free";
            }
            else
            {
                var branding = EllemexLicenseManager.Instance.GetBranding();

                switch (branding)
                {
                    case EnumSubBrandId.SubBrand_Trial:
                        Branding = " Trial";
                        break;
                    case EnumSubBrandId.SubBrand_Lite:
                        Branding = " Lite";
                        break;
                    case EnumSubBrandId.SubBrand_Essentials:
                        Branding = " Essentials";
                        break;
                    default:
                        break;
                }
            }
            
        }

        /// <summary>
        /// The handler removes itself first so a later loading event cannot start another check.
        /// BeginInvoke queues the check on the dispatcher, so any dialog opens after the current
        /// loading work finishes.
        /// </summary>
        private void MainWindow_MainWindowLoading(object sender, EventArgs e)
        {
            MainWindow.MainWindowLoading -= MainWindow_MainWindowLoading;
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CheckAndShowNewVersionDetailInfoDialog(false);
            }));
        }

        /// <summary>
        /// Re-queries whether the zoom and reset commands can run when ports are added or removed.
        /// </summary>
        private void Ports_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ((RelayCommand)ZoomInCommand).RaiseCanExecuteChanged();
            ((RelayCommand)ZoomOutCommand).RaiseCanExecuteChanged();
            ((RelayCommand)ResetCommand).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Argument passed to the external launcher when the user accepts an update. It is wrapped
        /// in double quotes so it arrives as one argument, and it carries an open request for the
        /// update page plus the numeric application id cast from the enum.
        /// </summary>
        private string EllemexStartArguments
        {
            get
            {
                return @"""--ns-arguments={'type':'open', 'page':'update','appid':'" + (int)EllemexApplicationId.EllemexApp_NorveBex2027 + @"'}""";
            }
        }

        public ConfigViewModel Config { get; }

        public ICommand StartCopyCommand { get; }

        public USBListViewModel USBListViewModel { get; }

        /// <summary>
        /// Opens a vendor web page in the default handler; any launch failure is swallowed.
        /// </summary>
        public ICommand GoToMarketCommand => new RelayCommand(() =>
        {
            try
            {
                Process.Start("https://www.vendor.example/redir.php?id=13345&x-source=software...usbc2026.market..");
            }
            catch
            {
            }
        });

        /// <summary>
        /// Creates the log folder first so the shell has a folder to open even before anything was
        /// logged; the two steps ignore their errors independently.
        /// </summary>
        public ICommand ViewLogFileCommand => new RelayCommand(() =>
        {
            try
            {
                Directory.CreateDirectory(App.Logger.LogFolder);
            }
            catch
            {
            }
            try
            {
                Process.Start(App.Logger.LogFolder);
            }
            catch
            {
            }
        });

        public ICommand RefreshDevicesCommand => new RelayCommand(() =>
        {
            if (USBListViewModel != null)
                USBListViewModel.RefreshDevices();
        });

        /// <summary>
        /// Title text: fixed product name, license suffix from Branding, two spaces, then the
        /// version.
        /// </summary>
        public string Title => "Ellemex USBxCOPY" + Branding + "  " + Version;

        public string Version => $"{Product.Version}";

        /// <summary>
        /// Localized about text with its application-name placeholder filled in.
        /// </summary>
        public string About => MUIUtil.LoadString("IDS_ABOUT_APP").Replace("[APPLICATION_NAME]", "Ellemex USBxCOPY");

        /// <summary>
        /// Current zoom multiplier, where 1 means 100%; the zoom commands keep it between 0.3 and
        /// 3.6 in steps of 0.1.
        /// </summary>
        private double zoomFactor;

        private bool _showFileSystemMatrix;
        public bool ShowFileSystemMatrix
        {
            get
            {
                return _showFileSystemMatrix;
            }
            set
            {
                Set(ref _showFileSystemMatrix, value);
            }
        }

        /// <summary>
        /// A plain auto-property that raises no change event itself, so each writer calls
        /// RaisePropertyChanged("ZoomLevel") after setting it.
        /// </summary>
        public string ZoomLevel { get; set; }

        /// <summary>
        /// The command parameter is converted to text and parsed, so it must read "True" or "False"
        /// in any letter case; any other text makes bool.Parse throw.
        /// </summary>
        public ICommand UpdateToolTipVisibilityCommand => new RelayCommand<object>(b =>
        {
            ShowFileSystemMatrix = bool.Parse(b.ToString());
        });

        public ICommand ShowSystemRequiremenetCommand => new RelayCommand(() =>
        {
            MessageBox.Show(MUIUtil.LoadString("IDS_SYSTEM_REQUIREMENTS_VALUE"), MUIUtil.LoadString("IDS_SYSTEM_REQUIREMENTS"));
        });

        /// <summary>
        /// Opens the release notes in the browser and picks the German page only when the UI
        /// culture is exactly de-DE.
        /// </summary>
        public ICommand ShowReleaseNotesCommand => new RelayCommand(() =>
        {
            var cultureInfo = new CultureInfo((int)NativeMethods.GetSystemDefaultLangID());

            var url = "https://knowhow.example/?p=21044";

            if (CultureInfo.CurrentUICulture.Name == "de-DE")
            {
                url = "https://knowhow.example/?p=21047&lang=de";
            }

            Process.Start(url);
        });

        /// <summary>
        /// Deletes the log through the application logger.
        /// </summary>
        public ICommand DeleteLogCommand => new RelayCommand(() =>
        {
            App.Logger.Remove();
        });

        /// <summary>
        /// About and feedback windows are modal and owned by the main window, so they stay above it
        /// and block it until closed.
        /// </summary>
        public ICommand ShowAboutCommand => new RelayCommand(() =>
        {
            new AboutWindow
            {
                Owner = App.Current.MainWindow
            }.ShowDialog();
        });
        private bool _isRunning;

        public ICommand OpenFeedbackCommand => new RelayCommand(() =>
        {
            new FeedbackWindow
            {
                Owner = App.Current.MainWindow
            }.ShowDialog();
        });

        /// <summary>
        /// Opens a fixed external web page; launch errors are ignored.
        /// </summary>
        public ICommand OpenRecommendCommand { get; } = new RelayCommand(() =>
        {
            try
            {
                Process.Start("https://www.amazon.de/TP-LINK-UH700-TP-Link-7-Port-adaptor/dp/B00OTK16FK/");
            }
            catch
            {
            }
        });


        /// <summary>
        /// Each step adds 0.1 to the factor, tells the device list to scale, updates the percentage
        /// label and saves the factor at once, so the zoom is there on the next start when
        /// auto-save is on.
        /// </summary>
        public ICommand ZoomInCommand => new RelayCommand(() =>
        {
            if (zoomFactor < 3.6)
            {
                zoomFactor += 0.1;
                this.USBListViewModel.ZoomIn();
                ZoomLevel = (zoomFactor / 1 * 100).ToString() + "%";
                RaisePropertyChanged("ZoomLevel");
                Settings.Default.zoomFactor = zoomFactor;
                RaisePropertyChanged("zoomFactor");
                Settings.Default.Save();
            }
        }, () =>
        {
            // Enabled only while ports exist and the factor is still below the 3.6 ceiling.
            return USBListViewModel.Ports.Count > 0 && zoomFactor < 3.6;
        });

        /// <summary>
        /// Mirror of zoom in: subtracts 0.1 while the factor is above 0.3, lets the device list
        /// shrink and saves the result.
        /// </summary>
        public ICommand ZoomOutCommand => new RelayCommand(() =>
        {
            if (zoomFactor > 0.3)
            {
                zoomFactor -= 0.1;
                this.USBListViewModel.ZoomOut();
                ZoomLevel = (zoomFactor / 1 * 100).ToString() + "%";
                RaisePropertyChanged("ZoomLevel");
                Settings.Default.zoomFactor = zoomFactor;
                RaisePropertyChanged("zoomFactor");
                Settings.Default.Save();
            }
        }, () =>
        {
            return USBListViewModel.Ports.Count > 0 && zoomFactor > 0.3;
        });

        /// <summary>
        /// Goes back to factor 1 and "100%", lets the device list undo its own scaling and saves
        /// the factor like the other zoom commands.
        /// </summary>
        public ICommand ResetCommand => new RelayCommand(() =>
        {
            zoomFactor = 1;
            ZoomLevel = "100%";
            RaisePropertyChanged("ZoomLevel");
            this.USBListViewModel.Reset();
            Settings.Default.zoomFactor = zoomFactor;
            RaisePropertyChanged("zoomFactor");
            Settings.Default.Save();
        }, () =>
        {
            // Disabled at factor 1, where there is nothing to reset.
            return USBListViewModel.Ports.Count > 0 && zoomFactor != 1;
        });

        /// <summary>
        /// Only the flag is stored here; the zoom and root directory it governs are read back in
        /// the constructor on the next start.
        /// </summary>
        public ICommand AutoSaveSettingOnCommand => new RelayCommand(() =>
        {
            Settings.Default.IsAutoSaveSettingOn = true;
            IsAutoSaveSettingOn = true;
            RaisePropertyChanged("IsAutoSaveSettingOn");
            Settings.Default.Save();
        });

        public ICommand AutoSaveSettingOffCommand => new RelayCommand(() =>
        {
            Settings.Default.IsAutoSaveSettingOn = false;
            IsAutoSaveSettingOn = false;
            RaisePropertyChanged("IsAutoSaveSettingOn");
            Settings.Default.Save();
        });

        /// <summary>
        /// Built lazily by Languages; index 0 is the default entry, and the Language enum values
        /// follow in their listed order.
        /// </summary>
        private IEnumerable<LanguageViewModel> languages;

        public ICommand ChangeLanguageCommand => new RelayCommand<object>(param =>
        {
            LanguageViewModel selectedLanguage = param as LanguageViewModel;
            if (selectedLanguage == null)
            {
                return;
            }

            // Looks up the entry flagged IsCurrent in the list that Languages builds, so that
            // getter must have run before this command is used.
            LanguageViewModel currentLanguage = languages.FirstOrDefault(item => item.IsCurrent);

            // If selected language is no different, don't need to restart
            if (currentLanguage.Language == selectedLanguage.Language)
            {
                return;
            }

            // When user select "Default", will restart program using non-localized method.
            //
            // Else, user select a concrete language resource, will restart program using framework customized property "LanguageBase" method.
            if (selectedLanguage.Language == languages.ElementAt(0).Language)
            {
                // Index 0 is the default entry, so choosing it sets only the UseNCCSetting flag
                // and leaves the saved language name as it was.
                Settings.Default.UseNCCSetting = true;

                if (currentLanguage != null)
                {
                    currentLanguage.IsCurrent = false;
                }
                languages.ElementAt(0).IsCurrent = true;
            }
            else
            {
                // A concrete language clears that flag and stores the enum value's name, the same
                // text that Languages later matches through ToString.
                Settings.Default.UseNCCSetting = false;
                Settings.Default.Language = selectedLanguage.Language.ToString();

                if (currentLanguage != null)
                {
                    currentLanguage.IsCurrent = false;
                }
                var newCurrentLanguage = languages.FirstOrDefault(item => (item.Language == selectedLanguage.Language));
                if (newCurrentLanguage != null)
                {
                    newCurrentLanguage.IsCurrent = true;
                }
            }
            // Saved before the dialog, so the choice persists however the restart dialog is
            // closed.
            Settings.Default.Save();

            // The new language takes effect only after a restart, which this dialog tells the
            // user.
            RestartWindow dialog = new RestartWindow(MUIUtil.LoadString("IDS_CHANGE_LANGUAGE_MESSAGE").Replace("[APPLICATION_NAME]", "Ellemex USBxCOPY"))
            {
                Owner = App.Current.MainWindow,
                Title = "Ellemex USBxCOPY",
            };
            dialog.ShowDialog();

        });
        /// <summary>
        /// The pipe this class reads is named "usbtoolwrite" and the one it writes is named
        /// "usbtoolread"; the read pipe is created by the pipe thread, and the write pipe is
        /// created and used on the UI thread.
        /// </summary>
        private NamedPipeServerStream usbtoolreadPipe;
        private NamedPipeServerStream usbtoolwritePipe;
        private Thread readPipeThread;
        private CleanUpProgressDialog progressWindow;
        /// <summary>
        /// Set by CancelCleanUp and checked by the pipe thread at the top of each loop pass; reset
        /// once the progress dialog closes.
        /// </summary>
        private bool isCancelled;
        /// <summary>
        /// Total item count announced by the tool; it stays 0 until a "Total:" line arrives.
        /// </summary>
        private long uninstallCount;
        /// <summary>
        /// Turns true once a "Total:" line is parsed, which lets the UI thread tell "no total yet"
        /// apart from a total of zero.
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// Runs on a background thread: it creates a single-instance server pipe, blocks until the
        /// tool connects, then reads text lines. "Total:N" sets the expected count and "Count:N"
        /// reports progress, and both drop the six-character prefix. With "Total:5" then "Count:2"
        /// the dialog shows 2 / 5 * 100 = 40 percent, and "Count:5" marks it finished and stops
        /// reading. Dialog updates go through the dispatcher because this is not the UI thread.
        /// </summary>
        private void PipeThread()
        {
            usbtoolreadPipe = new NamedPipeServerStream("usbtoolwrite", PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
            long count = 0;

            try
            {
                usbtoolreadPipe.WaitForConnection();
                using (StreamReader reader = new StreamReader(usbtoolreadPipe))
                {
                    while (usbtoolreadPipe.IsConnected)
                    {

                        // A cancel request closes the pipe and clears the field before the next
                        // read.
                        if (isCancelled)
                        {
                            usbtoolreadPipe.Close();
                            usbtoolreadPipe.Dispose();
                            usbtoolreadPipe = null;
                            break;
                        }

                        string data = reader.ReadLine();
                        if (data.StartsWith("Total:", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Everything after "Total:" is the number; unparsable text leaves l at
                            // 0, because TryParse sets its out value to zero on failure.
                            string uc = data.Substring(6, data.Length - 6);
                            if (uc != "")
                            {
                                long.TryParse(uc, out long l);
                                lock (usbLock)
                                {
                                    uninstallCount = l;
                                    isInitialized = true;
                                    // A total of zero or less means there is nothing to do, so the
                                    // dialog is finished at once and reading stops.
                                    if (uninstallCount <= 0)
                                    {
                                        System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                        {
                                            if (progressWindow != null)
                                            {
                                                progressWindow.SetFinished();
                                            }
                                        }));
                                        usbtoolreadPipe.Close();
                                        usbtoolreadPipe.Dispose();
                                        usbtoolreadPipe = null;
                                        break;
                                    }
                                }
                            }
                        }
                        else if (data.StartsWith("Count:", StringComparison.InvariantCultureIgnoreCase))
                        {
                            string uc = data.Substring(6, data.Length - 6);
                            if (uc != "")
                            {
                                long.TryParse(uc, out count);
                                // Counts outside 1..uninstallCount are ignored, which also drops
                                // any progress that arrives before a total.
                                if (count > 0 && count <= uninstallCount)
                                {
                                    System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                    {
                                        if (progressWindow != null)
                                        {
                                            progressWindow.SetProgress((double)count / (double)uninstallCount * 100);
                                        }
                                    }));

                                    // Reaching the announced total ends the session: the dialog is
                                    // marked finished and the pipe is closed.
                                    if (count == uninstallCount)
                                    {
                                        System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                        {
                                            if (progressWindow != null)
                                            {
                                                progressWindow.SetFinished();
                                            }
                                        }));
                                        usbtoolreadPipe.Close();
                                        usbtoolreadPipe.Dispose();
                                        usbtoolreadPipe = null;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception lex)
            {
                // Pipe and read errors are logged and end the loop; the pipe and dialog cleanup
                // below still runs.
                App.Logger.WriteLine(lex.Message);
            }
            // Closes the pipe when the loop ended without doing so itself, for example after an
            // exception or a disconnect.
            if (usbtoolreadPipe != null)
            {
                usbtoolreadPipe.Close();
                usbtoolreadPipe.Dispose();
                usbtoolreadPipe = null;
            }

            // If the tool stopped before reporting every item, for example total 5 with last count
            // 3, the dialog is still released by marking it finished.
            if (uninstallCount > 0 && count < uninstallCount)
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    if (progressWindow != null)
                    {
                        progressWindow.SetFinished();
                    }
                }));
            }
        }

        /// <summary>
        /// Sends one framed message on the write pipe: a two-byte big-endian length, then the UTF-8
        /// text. "Cancel" is 6 bytes, so the bytes sent are 0, 6 and then the text; the length is
        /// capped at 65535 to fit in two bytes. The flag is set before writing, so the reader stops
        /// at its next loop check even if the write fails.
        /// </summary>
        public void CancelCleanUp()
        {
            isCancelled = true;
            System.IO.Stream writePipe = usbtoolwritePipe;
            try
            {
                UTF8Encoding encoding = new UTF8Encoding();
                string data = "Cancel";
                byte[] bytes = encoding.GetBytes(data);
                int len = bytes.Length;
                if (len > UInt16.MaxValue)
                {
                    len = (int)UInt16.MaxValue;
                }
                writePipe.WriteByte((byte)(len / 256));
                writePipe.WriteByte((byte)(len & 255));
                writePipe.Write(bytes, 0, len);
                writePipe.Flush();
            }
            catch (Exception wex)
            {
                App.Logger.WriteLine(wex.Message);
            }

        }

        /// <summary>
        /// The read thread is started before the write pipe is created and the elevated tool is
        /// launched, and then the UI thread waits for the tool to connect. After a short pause that
        /// lets a total arrive, the progress dialog is shown modally; once it closes, the cancel
        /// flag is reset and the write pipe is closed. Any failure is logged, closes the write pipe
        /// and releases the read thread.
        /// </summary>
        public ICommand CleanUpCommand => new RelayCommand(() =>
        {
            // Avoid the user click button too fast.
            if (usbtoolreadPipe != null || usbtoolwritePipe != null)
            {
                return;
            }
            GAnalyticsHelper.TrackLevelTwoEvent("Tool", "General", "Run cleanup tool");
            try
            {
                isInitialized = false;
                uninstallCount = 0;
                readPipeThread = new Thread(new ThreadStart(PipeThread));
                readPipeThread.Name = "ReadPipe";
                readPipeThread.IsBackground = true;
                readPipeThread.Start();
                usbtoolwritePipe = new NamedPipeServerStream("usbtoolread", PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);

                // Picks the tool executable by operating system bitness and looks it up in the
                // folder of this program's own executable.
                string tool = "USBToolx86.exe";
                if (Environment.Is64BitOperatingSystem == true)
                {
                    tool = "USBToolx64.exe";
                }
                string path = Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), tool);
                DateTimeOffset timeStart = DateTimeOffset.Now;
                // The "runas" verb requests elevation. If the user declines, Process.Start throws,
                // and the catch below closes the write pipe and the read pipe, which ends the read
                // thread's wait for a connection.
                Process toolProcess = Process.Start(new ProcessStartInfo(path) { CreateNoWindow = true, Verb = "runas", WindowStyle = ProcessWindowStyle.Hidden });
                // This blocks the UI thread until the tool connects or exits.
                Task connectTask = Task.Factory.FromAsync(usbtoolwritePipe.BeginWaitForConnection, usbtoolwritePipe.EndWaitForConnection, null);
                // When Process.Start returns a process, the wait ends at whichever comes first,
                // connection or tool exit; otherwise only the connection is awaited.
                if (toolProcess != null)
                {
                    Task.WaitAny(connectTask, Task.Run(() => toolProcess.WaitForExit()));
                }
                else
                {
                    connectTask.Wait();
                }
                // A tool that exits without connecting becomes an exception, so the catch block
                // cleans up the pipes.
                if (!usbtoolwritePipe.IsConnected)
                {
                    throw new IOException("The cleanup tool exited before connecting.");
                }
                // The half-second pause gives the read thread time to receive the total before
                // deciding whether a dialog is needed.
                Thread.Sleep(500);
                bool needShowWindow = false;
                lock (usbLock)
                {
                    // The dialog is skipped only when a total has arrived and it is zero or less;
                    // if none has arrived yet, the dialog is shown and the read thread finishes it
                    // later.
                    needShowWindow = !isInitialized || uninstallCount > 0;
                }
                if (needShowWindow)
                {
                    progressWindow = new CleanUpProgressDialog()
                    {
                        Owner = App.Current.MainWindow,
                        Title = "Ellemex USBxCOPY",
                    };
                    progressWindow.ShowDialog();
                }
                // Reset after the dialog closes so that the next run does not start out cancelled.
                isCancelled = false;
                // Fixed when user cancel current CleanUp operation, and do CleanUp operation again.
                if (usbtoolwritePipe != null)
                {
                    usbtoolwritePipe.Close();
                    usbtoolwritePipe.Dispose();
                    usbtoolwritePipe = null;
                }
                DateTimeOffset timeEnd = DateTimeOffset.Now;
                // Logs the whole run, from tool launch to dialog close, in milliseconds.
                App.Logger.WriteLine("CleanUp: " + (timeEnd - timeStart).TotalMilliseconds.ToString() + " ms");
            }
            catch (Exception dex)
            {
                App.Logger.WriteLine(dex.Message);
                if (usbtoolwritePipe != null)
                {
                    usbtoolwritePipe.Close();
                    usbtoolwritePipe.Dispose();
                    usbtoolwritePipe = null;
                }
                // Closing the read pipe ends the read thread's wait; the read thread clears the field.
                while (readPipeThread != null && readPipeThread.IsAlive && usbtoolreadPipe == null)
                {
                    Thread.Yield();
                }
                // Takes a local copy because the read thread may set the field to null at any
                // time; the loop above waits until the thread has created the pipe, so there is
                // something to dispose.
                NamedPipeServerStream readPipe = usbtoolreadPipe;
                if (readPipe != null)
                {
                    readPipe.Dispose();
                }
            }

        });

        /// <summary>
        /// Wraps an enum value or the default label in a LanguageViewModel; Languages uses it to
        /// build its list.
        /// </summary>
        public LanguageViewModel ToLanguageViewModel(object language)
        {
            return new LanguageViewModel { Language = language };
        }


        public bool IsAutoSaveSettingOn { get; set; }

        /// <summary>
        /// Built once, on first access. The localized default entry is inserted at index 0 ahead of
        /// the enum values, then one entry is flagged current from settings. If the saved language
        /// name matches no enum value, the default entry is flagged and UseNCCSetting is saved as
        /// true, so later starts take the default path directly.
        /// </summary>
        public IEnumerable<LanguageViewModel> Languages
        {
            get
            {
                if (languages == null)
                {
                    List<object> allLanguages = CollectionViewExtensions.CreateListFromEnum(typeof(Language));

                    allLanguages.Insert(0, MUIUtil.LoadString("IDS_DEFAULT_LANGUAGE").Replace("[PRODUCT_NAME]", "Ellemex 2020"));

                    languages = allLanguages.Select(language => ToLanguageViewModel(language)).ToList();

                    if (Settings.Default.UseNCCSetting)
                    {
                        languages.ElementAt(0).IsCurrent = true;
                    }
                    else
                    {
                        string language = Settings.Default.Language;

                        LanguageViewModel newCurrentLanguage = languages.FirstOrDefault(item => item.Language.ToString() == language);

                        if (newCurrentLanguage != null)
                        {
                            newCurrentLanguage.IsCurrent = true;
                        }
                        else
                        {
                            languages.ElementAt(0).IsCurrent = true;

                            Settings.Default.UseNCCSetting = true;
                            Settings.Default.Save();
                        }
                    }
                }

                return languages;
            }
        }
        /// <summary>
        /// Both visibility properties run the same license limitation query, so the market and
        /// feedback entries are shown or hidden together.
        /// </summary>
        public bool IsMarketVisible
        {
            get
            {
                return EllemexLicenseManager.Instance.GetLimitation(LicenseLimitationId.LicenseLim_EllemexIAM_Allowed, GetLimitation_Flag.NoAdvertising);
            }
        }

        public bool IsFeedbackVisible
        {
            get
            {
                return EllemexLicenseManager.Instance.GetLimitation(LicenseLimitationId.LicenseLim_EllemexIAM_Allowed, GetLimitation_Flag.NoAdvertising);
            }
        }

        public bool IsRunning
        {
            get
            {
                return _isRunning;
            }
            set
            {
                Set(ref _isRunning, value);
            }
        }

        /// <summary>
        /// Raises a change notification only when the value actually changes.
        /// </summary>
        public bool IsUpdateAvailable { get => isUpdateAvailable; set 
            {
                if (value != isUpdateAvailable)
                {
                    isUpdateAvailable = value;
                    RaisePropertyChanged(nameof(IsUpdateAvailable));
                }
            } }

        private bool isUpdateAvailable;

        /// <summary>
        /// Manual check: passes true so the dialog appears whenever an update exists, even for a
        /// version already announced.
        /// </summary>
        public ICommand ShowUpdateDialogCommand => new RelayCommand(() =>
        {
            CheckAndShowNewVersionDetailInfoDialog(true);
        });

        private void CheckAndShowNewVersionDetailInfoDialog(bool mustShowDialog)
        {
            string newVersion;
            string url;
            bool isMajor = false;
            bool hasUpdate = EllemexLicenseManager.Instance.GetUpdateState(out newVersion, out url, ref isMajor);
            bool isNeedUpdate = IsNeedUpdate(newVersion, System.Windows.Application.ResourceAssembly.GetName().Version.ToString());

            if (hasUpdate && isNeedUpdate && !string.IsNullOrEmpty(newVersion))
            {
                IsUpdateAvailable = true;

                bool isShowDialog = mustShowDialog || isMajor;

                if (!isShowDialog)
                {
                    string curVer = GetLastShowUpdateVersion();
                    bool bUpdated = !newVersion.Equals(curVer);

                    if (bUpdated)
                    {
                        isShowDialog = bUpdated;
                        SetLastShowUpdateVersion(newVersion);
                    }
                }

                if (isShowDialog)
                {
                    // Accepting (ShowDialog returns true) starts the external launcher on its
                    // update page and then shuts this application down; the shutdown is queued on
                    // the dispatcher, so it runs after the current call returns.
                    NewVersionDetailInfoDialog infoDialog = new NewVersionDetailInfoDialog(newVersion, url, isMajor);
                    var result = infoDialog.ShowDialog();
                    if (result == true)
                    {
                        EllemexLicenseManager.Instance.LaunchEllemexStart(EllemexStartArguments);
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            System.Windows.Application.Current.Shutdown();
                        }));
                    }
                }
            }
            else
            {
                IsUpdateAvailable = false;
            }
        }

        private bool IsNeedUpdate(string newVersion, string curVersion)
        {
            if (!string.IsNullOrEmpty(newVersion) &&
                !string.IsNullOrEmpty(curVersion))
            {
                Version newVer = new Version(newVersion);
                Version curVer = new Version(curVersion);

                if (newVer > curVer)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the stored string, or null when the key exists without that value because of the
        /// as cast; string.Empty comes back only when registry access throws.
        /// </summary>
        public static string GetLastShowUpdateVersion()
        {
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(KEY_SETTINGS))
                {
                    return key.GetValue(KeyLastShowUpdateVersion) as string;
                }
            }
            catch (Exception)
            {
                // Ignore
            }
            return string.Empty;
        }

        /// <summary>
        /// The write is best effort: a registry failure is ignored, so the dialog may show again
        /// for the same version.
        /// </summary>
        public static void SetLastShowUpdateVersion(string value)
        {
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(KEY_SETTINGS))
                {
                    key.SetValue(KeyLastShowUpdateVersion, value);
                }
            }
            catch (Exception)
            {
                // Ignore
            }
        }
    }
}
