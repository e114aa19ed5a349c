using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Framework.UXLibrary.Controls;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Helper.BackItUp;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.ViewModels;
namespace Elnolin.Sdk.Dialogs
{
	public class BIUAccountDialog : ToolWindow
	{
		public string RegistryLink { get; set; }

		public BIUAccountDialog(Elnolin.Sdk.ViewModels.BIUShareViewModel share, bool createShare, IEnumerable items, bool isSlideshow, Func<bool> transcode, long needSpace)
		{
			this.share = share;
			this.createShare = createShare;
			this.items = items;
			this.isSlideshow = isSlideshow;
			this.transcode = transcode;
			this.needSpace = needSpace;
			if (createShare)
			{
				Title = StringLoader.EllemexBackItUpAndSendIt;
				RegistryLink = string.Format(CultureInfo.CurrentCulture, Strings.IDS_SEND_IT_REGISTRY, StringLoader.EllemexBackItUpAndSendIt);
			}
			else
			{
				Title = StringLoader.BackItUpName;
				RegistryLink = string.Format(CultureInfo.CurrentCulture, Strings.IDS_SEND_IT_REGISTRY, StringLoader.BackItUpName);
			}
			BIUAccountViewModel.Instance.PropertyChanged += BIUAccountViewModel_PropertyChanged;
			DataContext = BIUAccountViewModel.Instance;
			InitializeComponent();
			// The dialog is no IComponentConnector, so WPF passes over the markup's connection ids: Connect is called here for the named elements.
			Connect(1, this);
			Connect(2, FindName("button"));
			Connect(3, FindName("emailBox"));
			Connect(4, FindName("passwordBox"));
			Connect(5, FindName("logonButton"));
		}

		private void BIUAccountViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals("IsAuthenticated", StringComparison.OrdinalIgnoreCase) && BIUAccountViewModel.Instance.IsAuthenticated)
			{
				Close();
				if (this.share != null)
				{
					this.share.Resend();
				}
				else
				{
					if (this.items != null)
					{
						Dispatcher.BeginInvoke((Action)delegate
						{
							if (this.needSpace > BIUAccountViewModel.Instance.Available)
							{
								UXMessageBox.Show(Strings.IDS_SEND_IT_SPACE_NOT_ENOUGH);
							}
							else
							{
								if (this.createShare)
								{
									var shareDialog = new BIUShareDialog(this.items, this.isSlideshow, this.transcode)
									{
										Owner = Application.Current.FindActiveWindow()
									};
									shareDialog.ShowDialog();
								}
								else
								{
									var onlineItems = from item in this.items.OfType<LibraryItemViewModel>()
									where !item.IsFileOffline
									select item;
									foreach (var libraryItemViewModel in onlineItems.ToList<LibraryItemViewModel>())
									{
										CallManager.Instance.FileManager.UploadFile(libraryItemViewModel.Uri.OriginalString, libraryItemViewModel.MimeType, libraryItemViewModel.FileSize, libraryItemViewModel.FileModificationTime);
									}
									if (this.transcode != null)
									{
										this.transcode.Invoke();
									}
								}
							}
						});
					}
				}
			}
		}

		private void PasswordBox_LostFocus(object sender, RoutedEventArgs e)
		{
			var passwordBox = (PasswordBox)sender;
			var validationString = passwordBox.DataContext as ValidationString;
			if (validationString != null)
			{
				validationString.Content = passwordBox.Password;
			}
		}

		private void InputBox_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return && BIUAccountViewModel.Instance.BIUShareLogOnCommand.CanExecute(null))
			{
				this.logonButton.Focus();
				BIUAccountViewModel.Instance.BIUShareLogOnCommand.Execute(null);
			}
		}

		private void self_Closed(object sender, EventArgs e)
		{
			BIUAccountViewModel.Instance.PropertyChanged -= BIUAccountViewModel_PropertyChanged;
			BIUAccountViewModel.Instance.ClearError();
		}

		private void self_Closing(object sender, CancelEventArgs e)
		{
			if (BIUAccountViewModel.Instance.IsStartLogOn)
			{
				e.Cancel = true;
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (!_contentLoaded)
			{
				_contentLoaded = true;
				var resourceLocator = new Uri("/MediaHub.Sdk;component/dialogs/biuaccountdialog.xaml", UriKind.Relative);
				System.Windows.Application.LoadComponent(this, resourceLocator);
			}
		}

		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[DebuggerNonUserCode]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		private void Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 1:
				((BIUAccountDialog)target).Closed += new EventHandler(self_Closed);
				((BIUAccountDialog)target).Closing += new System.ComponentModel.CancelEventHandler(self_Closing);
				return;
			case 2:
				this.button = (Button)target;
				return;
			case 3:
				((TextBox)target).KeyUp += new KeyEventHandler(InputBox_KeyUp);
				return;
			case 4:
				((PasswordBox)target).LostFocus += new RoutedEventHandler(PasswordBox_LostFocus);
				((PasswordBox)target).KeyUp += new KeyEventHandler(InputBox_KeyUp);
				return;
			case 5:
				this.logonButton = (Button)target;
				return;
			}
			this._contentLoaded = true;
		}

		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
		internal Button button;

		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
		internal Button logonButton;

		private bool _contentLoaded;

		private BIUShareViewModel share;

		private bool createShare;

		private IEnumerable items;

		private bool isSlideshow;

		private Func<bool> transcode;

		private long needSpace;
	}
}
