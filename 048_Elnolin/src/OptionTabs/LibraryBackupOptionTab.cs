/*
 * Option tab with backup and restore buttons that each start the backup/restore wizard by handing
 * over a start tab and closing the app. Each button first checks a license limitation inside an
 * advertising session; if allowed, SetBRWizardTab shows a confirmation prompt unless the registry
 * says to skip it. It then kills any "MediaBrowser" processes, raises CloseDialog, saves the
 * chosen tab (1 backup, 2 restore) to the registry and closes the main window.
 */
using System;
using System.Diagnostics;
using System.Windows;
using Ellemex.License;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Elnolin.Dialogs;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.OptionTabs
{
	[ExportOptionTab(500.0)]
	public partial class LibraryBackupOptionTab : OptionTab, IOptionsTab2
	{
		public override bool IsDefaultSelected => false;

		public event EventHandler<EventArgs> CloseDialog;

		public LibraryBackupOptionTab()
		{
			InitializeComponent();
		}

		private void BackupButton_Click(object sender, RoutedEventArgs e)
		{
			// Stays false if a TimeoutException is caught before the delegate runs, so a timed-out
			// session still lets the wizard start.
			bool isLimited = false;
			try
			{
				using (AdvertisingSessionWrapper advertisingSession = AdvertisingSessionWrapper.Create())
				{
					advertisingSession.PrepareOnRetry(null).Monitor(delegate
					{
						// GetLimitation returning false counts as limited, which skips
						// SetBRWizardTab below.
						isLimited = !LicenseHelper.GetLimitation(LicenseLimitationId.eBrWizard, GetLimitation_Flag.eInteractive);
					});
				}
			}
			catch (TimeoutException exception)
			{
				Trace.TraceWarning("Timeout in AdvertisingSessionWrapper: {0}", exception.ToString());
			}
			if (!isLimited)
			{
				// 1 picks the backup start tab and the backup wording in the prompt.
				SetBRWizardTab(1);
			}
		}

		private void RestoreButton_Click(object sender, RoutedEventArgs e)
		{
			bool isLimited = false;
			try
			{
				using (AdvertisingSessionWrapper advertisingSession = AdvertisingSessionWrapper.Create())
				{
					advertisingSession.PrepareOnRetry(null).Monitor(delegate
					{
						isLimited = !LicenseHelper.GetLimitation(LicenseLimitationId.eBrWizard, GetLimitation_Flag.eInteractive);
					});
				}
			}
			catch (TimeoutException exception)
			{
				Trace.TraceWarning("Timeout in AdvertisingSessionWrapper: {0}", exception.ToString());
			}
			if (!isLimited)
			{
				// 2 picks the restore tab; any value other than 1 gets the restore wording.
				SetBRWizardTab(2);
			}
		}

		private void SetBRWizardTab(int nVal)
		{
			string text = Strings.IDS_BRWIZARD_START_CLOSE_APP.Replace("[BRWIZAR_NAME]", StringLoader.BRWizardName).Replace("[MEDIA_BROWSER]", StringLoader.MediaBrowserName);
			string messageText = Strings.IDS_BRWIZARD_AFTER_START_APP;
			int brWizardNeverShowMeAgain = RegistryHelper.BRWizardNeverShowMeAgain;
			// The prompt only appears while the stored value is 0 or below; after the user ticks
			// never-show, 1 is stored and later calls go straight to closing.
			if (brWizardNeverShowMeAgain <= 0)
			{
				BRWizardPromptDialog brWizardPromptDialog = new BRWizardPromptDialog
				{
					IsNeverShowMeAgain = (brWizardNeverShowMeAgain > 0),
					Owner = (App.Current as Application).FindActiveWindow(),
					MessageText1 = text,
					MessageText2 = messageText,
					MessageText3 = ((nVal == 1) ? Strings.IDS_PROCESS_BACKUP_NOW : Strings.IDS_PROCESS_RESTORE_NOW),
					Title = StringLoader.ApplicationName
				};
				if (!brWizardPromptDialog.ShowDialog().Value)
				{
					// Cancelling stops here, before any process is killed or any registry value is
					// written.
					return;
				}
				RegistryHelper.BRWizardNeverShowMeAgain = (brWizardPromptDialog.IsNeverShowMeAgain ? 1 : 0);
			}
			// Every running process with this name is killed, not just one.
			Process[] processesByName = Process.GetProcessesByName("MediaBrowser");
			foreach (Process process in processesByName)
			{
				process.Kill();
			}
			if (this.CloseDialog != null)
			{
				this.CloseDialog(this, EventArgs.Empty);
			}
			Window mainWindow = App.Current.MainWindow;
			if (mainWindow != null)
			{
				// The start tab is written only when there is a main window to close.
				RegistryHelper.BRWizardStartTab = nVal;
				mainWindow.Close();
			}
		}
	}
}
