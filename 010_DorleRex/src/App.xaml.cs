/*
 * Starts the WPF application and keeps it to one running instance per user. The constructor picks
 * the UI culture and adjusts one saved setting. The Startup handler handles help output and an
 * optional relaunch, then takes a per-user named mutex. A second copy forwards its command line to
 * the running instance over a named pipe and shuts down, while the first copy starts usage
 * tracking. Unhandled dispatcher exceptions go to the clipboard and to a timestamped crash file
 * and are then marked handled. Toast activations and a Window.Loaded class handler route back into
 * the running process, and OnExit records a normal exit in CommonSettings.
 */
using Microsoft.Toolkit.Uwp.Notifications;
using DorleRex.Helper;
using DorleRex.View;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Windows;

namespace DorleRex
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
		public static bool IsVLProduct;
		#region Member

		private string appName;
		private string appFullName;
		private string productName;
		private string appVersion;
		private bool isInitialized = false;
		/// <summary>
		/// Created with initial ownership in App_Startup and kept in a field so it stays reachable
		/// while this instance runs.
		/// </summary>
		private System.Threading.Mutex _mutex = null;
		private bool _instanceIsAlreadyRunning = false;
		/// <summary>
		/// Prefixes of toast activation arguments: the text after "openfile=" is used as a file
		/// path, while for "frontapp=" only the prefix matters.
		/// </summary>
		private const string paramOpen = "openfile=";
		private const string paramFront = "frontapp=";
		private readonly object usage = new object();
		/// <summary>
		/// Base name of the single-instance mutex; App_Startup appends "." and the user name, so
		/// each signed-in user gets a separate instance.
		/// </summary>
		private readonly string _InstanceMutex = "DorleRexInstanceMutex2020";

		#endregion Member
		#region Constructor

		public App()
		{
			// Both handlers are attached before the try block, so they stay wired even if the
			// culture setup below throws.
			this.Startup += App_Startup;
			this.DispatcherUnhandledException += App_DispatcherUnhandledException;
			try
			{
				var culture = RegistryHelper.GetDefaultEllemexLanguage();
				Assembly asm = Assembly.GetEntryAssembly();
				var fileName = asm.GetName().Name + ".resources";
				// When no satellite resource DLL exists for the exact culture but one exists for
				// the parent language with its upper-cased code as region, that culture is used
				// instead. Example: for de-AT with parent de, if there is no de-AT folder but a
				// de-DE folder holds the resources, de-DE is chosen.
				if (!File.Exists(System.IO.Path.Combine(Path.GetDirectoryName(asm.Location), culture.Name, fileName + ".dll")) &&
					File.Exists(System.IO.Path.Combine(Path.GetDirectoryName(asm.Location), culture.Parent.Name + "-" + culture.Parent.Name.ToUpper(), fileName + ".dll")))
				{
					culture = new System.Globalization.CultureInfo(culture.Parent.Name + "-" + culture.Parent.Name.ToUpper());
				}
				if (culture != null)
				{
					// Setting the default for all threads makes threads created later, and their
					// resource lookups, use this culture.
					System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = culture;
				}
				else
				{
					System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = System.Globalization.CultureInfo.CurrentUICulture;
				}

				// This first read of Instance creates the settings object and loads it from disk;
				// when the option is on, the cursor mode is forced to EmbedCursorIntoVideo, and
				// Save writes only if that changed a value.
				if (CommonSettings.Instance.IsShowMouseClick)
				{
					CommonSettings.Instance.MouseCursorRecordingMode = ViewModels.MouseCursorRecordingMode.EmbedCursorIntoVideo;
					CommonSettings.Instance.Save();
				}
			}
			catch (Exception ex)
			{
				// Any failure in the culture or settings setup is traced, and start-up continues.
				MHStackTrace.Instance.Trace(ex);
			}
			MHStackTrace.Instance.TraceMessage("Init application");
		}

		/// <summary>
		/// Offers to save the project, builds a text report of the exception chain, puts it on the
		/// clipboard, writes it to a crash file and marks the exception handled.
		/// </summary>
		private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
		{
			var mainWindow = Application.Current.MainWindow as MainWindow;
			if (mainWindow != null && mainWindow.VideoPlaybackViewModel != null && mainWindow.VideoPlaybackViewModel.PlaybackWindow != null)
			{
				// The prompt appears only when auto-save is on and a playback window exists; the
				// project is saved only if the user answers Yes.
				if (CommonSettings.Instance.IsAutoSaveProject && Dialog.UXMessageBox.Show(DorleRex.Resources.Strings.IDS_SERIOUSE_PROBLEM, DorleRex.Resources.Strings.IDS_APPLICATION_TITLE, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
				{
					Helper.ProjectManager.Instance.SaveProject();
				}
			}
			if (e.Exception != null)
			{
				var contentLog = new System.Text.StringBuilder();
				contentLog.AppendLine("DorleRex got an unhandled exception.");
				System.Diagnostics.Trace.WriteLine(string.Format("[Crash!] {0}", e.Exception.Message));
				if (e.Exception.InnerException != null)
				{
					System.Diagnostics.Trace.WriteLine(string.Format("[Crash!] {0}", e.Exception.InnerException.Message));
				}
				var ex = e.Exception;
				// Walks the InnerException chain from outermost to innermost and appends one
				// delimited block of message, source and stack trace per exception.
				while (ex != null)
				{
					contentLog.AppendLine("-------------------Begin of exception -------------------");
					contentLog.AppendLine("Message:");
					contentLog.AppendLine(ex.Message);
					contentLog.AppendLine("Source:");
					contentLog.AppendLine(ex.Source);
					contentLog.AppendLine("StackTrace:");
					contentLog.AppendLine(ex.StackTrace);
					contentLog.AppendLine("-------------------End of exception -------------------");
					if (ex.InnerException == null)
					{
						break;
					}
					ex = ex.InnerException;
				}
				// first copy crash info to clipboard, then write the crash log.
				string s = contentLog.ToString();
				Clipboard.SetText(s);
				logUnhandledException(s);
			}
			// Marking the exception handled stops WPF from ending the process after the report is
			// written.
			e.Handled = true;
		}
		private void logUnhandledException(string content)
		{
			string logFolder = Environment.ExpandEnvironmentVariables(@"%localappdata%\Ellemex\DorleRex\log\");
			if (!Directory.Exists(logFolder))
				Directory.CreateDirectory(logFolder);
			// The name is the local time as eight date digits, a space and six time digits, then
			// "_crash.txt". Two crashes in the same second use the same name, and WriteAllText
			// overwrites the earlier file.
			string filename = DateTime.Now.ToString("yyyyMMdd HHmmss") + "_crash.txt";
			System.IO.File.WriteAllText(logFolder + filename, content);
		}

		#endregion Constructor
		#region Event handlers
		private void App_Startup(object sender, StartupEventArgs e)
		{
			// A help request prints the help text and exits before any instance check or relaunch.
			var commandLine = CommandLineOptions.Parse(Environment.GetCommandLineArgs());
			if (commandLine.Command == CommandLineCommand.Help)
			{
				ConsoleOutput.Write(CommandLineOptions.HelpText);
				Current.Shutdown();
				return;
			}




			// When TryRelaunchAsNormalUser returns true, this process shuts down without taking
			// the mutex.
			if (NativeMethods.TryRelaunchAsNormalUser())
			{
				Current.Shutdown();
				return;
			}

			ToastNotificationManagerCompat.OnActivated += ToastNotificationManagerCompat_OnActivated;
			// Registers OnWindowLoaded for every Window in the app, so dialogs owned by the
			// playback window can change the main window's Topmost state.
			EventManager.RegisterClassHandler(typeof(Window), Window.LoadedEvent, new RoutedEventHandler(OnWindowLoaded));


			bool createNew = false;
			string username = _InstanceMutex + "." + Environment.UserName;
			try
			{
				// With initiallyOwned set, createNew tells whether this call created the mutex.
				// False means a process of the same user already holds that name.
				_mutex = new System.Threading.Mutex(true, username, out createNew);

				if (!createNew)
				{
					_instanceIsAlreadyRunning = true;
				}

				if (_instanceIsAlreadyRunning)
				{
					// The result of showing the running instance decides whether "/run" is added
					// to the forwarded message; this copy exits afterwards whatever the pipe
					// outcome.
					bool isShow = NativeMethods.SwitchToAlreadyRunningInstance();
					bool isConnected = TryConnectDorleRex(isShow);
					Current.Shutdown();
				}
				else
				{
					string appVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
					// A client id is generated once, saved in user settings and reused on later
					// starts.
					if (String.IsNullOrEmpty(DorleRex.Properties.Settings.Default.GAClientId))
					{
						DorleRex.Properties.Settings.Default.GAClientId = Guid.NewGuid().ToString();
						DorleRex.Properties.Settings.Default.Save();
					}
					GAnalyticsHelper.StartGATrack(
						DorleRex.Resources.Strings.IDS_APPLICATION_TITLE,
						appVersion,
						DorleRex.Properties.Settings.Default.GAClientId,
						DorleRex.Properties.Settings.Default.GASessionCount,
						"DorleRex365");

				}
			}
			catch (Exception ex)
			{
				MHStackTrace.Instance.Trace(ex);
				Current.Shutdown();
			}
		}

		private void OnWindowLoaded(object sender, RoutedEventArgs e)
		{
			var window = sender as Window;

			if (window == null || window == Application.Current.MainWindow)
				return;
			// Dialogs owned by a PlaybackWindow, other than SubtitleOverlayControl, clear the main
			// window's Topmost flag; Window_Closed sets it back.
			if ((window.Owner != null) && (window.Owner is PlaybackWindow) && !(window is Timeline.View.SubtitleOverlayControl))
			{
				Application.Current.MainWindow.Topmost = false;
				window.Closed += Window_Closed;
			}
		}

		private void Window_Closed(object sender, EventArgs e)
		{
			var window = sender as Window;

			if (window == null || window == Application.Current.MainWindow)
				return;
			// Unsubscribes first, so the handler runs once per window.
			window.Closed -= Window_Closed;
			if ((window.Owner != null) && (window.Owner is PlaybackWindow) && !(window is Timeline.View.SubtitleOverlayControl))
			{
				Application.Current.MainWindow.Topmost = true;
			}
		}

		protected override void OnExit(ExitEventArgs e)
		{
			// Sets the flag and persists it before WPF's own exit handling runs.
			CommonSettings.Instance.IsExitNormally = true;
			CommonSettings.Instance.Save();
			base.OnExit(e);
		}
		private bool TryConnectDorleRex(bool isShow)
		{
			try
			{
				// Waits up to 3000 ms for the running instance's pipe. A timeout or connection
				// error throws, is traced in the catch, and the method returns false.
				NamedPipeClientStream pipeStream = new NamedPipeClientStream(".", "F7874591-E80D-4A70-8504-6B77C062C4DE", PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Impersonation);
				pipeStream.Connect(3000);
				StreamString ss = new StreamString(pipeStream);
				var args = CommandLineOptions.NormalizeArguments(Environment.GetCommandLineArgs());
				string pipeMsg = "";
				// Message layout: the normalized arguments separated by newlines, then an optional
				// console-parameter line, then "/run" when the running window could not be shown.
				pipeMsg = String.Join("\n", args);
				string consoleParam = CommandLineOptions.CreateConsoleParameter(ConsoleOutput.GetConsoleWindowHandle());
				if (!String.IsNullOrEmpty(consoleParam))
				{
					pipeMsg = pipeMsg + "\n" + consoleParam;
				}


				if (!isShow)
				{
					pipeMsg += "\n/run";
				}
				ss.WriteString(pipeMsg);
				// Blocks until the running instance replies, and writes any non-empty reply to
				// this process's console.
				string sndmsg = ss.ReadString();
				if (!String.IsNullOrEmpty(sndmsg))
				{
					ConsoleOutput.Write(sndmsg);
				}
				pipeStream.Close();
				if (pipeMsg.Count() > 1)
				{
					return true;
				}
				return false;
			}
			catch (Exception ex)
			{
				MHStackTrace.Instance.Trace(ex);
				return false;
			}
		}

		private static void OpenFolderAndSelectedFile(string filePathAndName)
		{
			if (String.IsNullOrEmpty(filePathAndName))
				return;
			try
			{
				// Builds an explorer argument such as /select,"C:\a\b.mp4", which opens the folder
				// with that file highlighted; the capacity leaves room for the ten added
				// characters.
				var sb = new System.Text.StringBuilder(filePathAndName.Length + 20);
				sb.Append("/select,");
				sb.Append("\"");
				sb.Append(filePathAndName);
				sb.Append("\"");
				System.Diagnostics.Process.Start("explorer.exe", sb.ToString());
			}
			catch (Exception ex)
			{
				MHStackTrace.Instance.Trace(ex);
			}
		}

		private void ToastNotificationManagerCompat_OnActivated(ToastNotificationActivatedEventArgsCompat e)
		{
			if (e != null)
			{
				var argument = e.Argument;
				// Prefix matching is case-sensitive; arguments with neither prefix are ignored.
				if (argument.StartsWith(paramOpen))
				{
					OpenFolderAndSelectedFile(argument.Substring(paramOpen.Length));
				}
				else if (argument.StartsWith(paramFront))
				{
					OpenWindowIfNeeded();
				}
			}
		}

		private void OpenWindowIfNeeded()
		{
			try
			{
				// Runs the call on the application dispatcher and blocks until it finishes; any
				// exception is swallowed.
				Current.Dispatcher.Invoke(new Action(() =>
				{
					NativeMethods.FrontAlreadyRunningInstance();
				}));
			}
			catch { }
		}
		#endregion Event handlers
	}
}
