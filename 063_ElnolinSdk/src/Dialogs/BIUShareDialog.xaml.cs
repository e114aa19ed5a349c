using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Framework.UXLibrary.Controls;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.ViewModels;
namespace Elnolin.Sdk.Dialogs
{
	public class BIUShareDialog : ToolWindow
	{
		public BIUShareDialog(IEnumerable items, bool isSlideshow, Func<bool> transcode)
		{
			if (items.IsNullOrEmpty())
			{
				return;
			}
			var shareKind = ShareKind.Image;
			if (isSlideshow)
			{
				shareKind = ShareKind.Slideshow;
			}
			else
			{
				shareKind = items.OfType<LibraryItemViewModel>().Any(item => item.MediaKind == MediaKind.Music) ? ShareKind.Music : ShareKind.Image;
			}
			BIUShareViewModel.ShareView = new BIUShareViewModel(items, shareKind, transcode);
			BIUShareViewModel.ShareView.ShareSent += BIUShare_ShareSent;
			BIUShareViewModel.ShareView.ShowShareInfo = !BIUShareViewModel.SuppressShareInfoAlways;
			DataContext = BIUShareViewModel.ShareView;
			InitializeComponent();
			// The dialog is no IComponentConnector, so WPF passes over the markup's connection ids: Connect is called here for the named elements,
			// and the receiver box takes the addresses.
			Connect(1, this);
			Connect(2, FindName("leftGrid"));
			Connect(3, FindName("sendItEmailAddress"));
			Connect(4, FindName("subjectBox"));
			Connect(5, FindName("messageBox"));
			Connect(6, FindName("sendButton"));
			var receiverBox = (TextBox)FindName("receiverBox");
			receiverBox.KeyUp += TextBox_KeyUp;
			receiverBox.LostFocus += TextBox_LostFocus;
		}

		private void BIUShare_ShareSent(object sender, EventArgs e)
		{
			var isSending = BIUShareViewModel.ShareView.IsSending;
			var sharekind = BIUShareViewModel.ShareView.Sharekind;
			var mainView = BIUShareViewModel.ShareView.MainView;
			Close();
			Dispatcher.BeginInvoke((Action)delegate
			{
				if (isSending == false)
				{
					var finishDialog = new BIUShareFinishDialog
					{
						Owner = Application.Current.FindActiveWindow()
					};
					finishDialog.ShowDialog();
					if (finishDialog.ViewContent)
					{
						if (sharekind == ShareKind.Image)
						{
							mainView.TrySelectView("MainViewMode.ImageLibrary");
							var imageViewModel = CompositionHelper.Default.Container.GetExportedValue<ViewModelBase>("MainViewMode.ImageLibrary");
							(imageViewModel as MainViewModelBase).ContentViewMode = "MainViewMode.BIUShareImageAndVideoBrowsing";
							(imageViewModel as IViewModeSelectorExtension).Refresh();
						}
						else if (sharekind == ShareKind.Music)
						{
							mainView.TrySelectView("MainViewMode.MusicBrowsing");
							var musicViewModel = CompositionHelper.Default.Container.GetExportedValue<ViewModelBase>("MainViewMode.MusicBrowsing");
							var mainBrowsingViewModelBase = musicViewModel as MainBrowsingViewModelBase;
							mainBrowsingViewModelBase.ContentViewMode = "MainViewMode.BIUShareMusicBrowsing";
							mainBrowsingViewModelBase.MediaItemGroupingMode = MediaItemGroupingMode.Undefined;
							(musicViewModel as IViewModeSelectorExtension).Refresh();
						}
						else if (sharekind == ShareKind.Slideshow)
						{
							mainView.TrySelectView("MainViewMode.ProjectBrowsing");
							var projectViewModel = CompositionHelper.Default.Container.GetExportedValue<ViewModelBase>("MainViewMode.ProjectBrowsing");
							(projectViewModel as MainViewModelBase).ContentViewMode = "MainViewMode.BIUShareSlideshowBrowsing";
							(projectViewModel as IViewModeSelectorExtension).Refresh();
						}
					}
				}
			});
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		private void TextBox_LostFocus(object sender, RoutedEventArgs e)
		{
			var textBox = sender as TextBox;
			if (textBox != null && !string.IsNullOrEmpty(textBox.Text))
			{
				AcceptText(textBox);
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		private void TextBox_KeyUp(object sender, KeyEventArgs e)
		{
			var textBox = sender as TextBox;
			if (textBox != null && !string.IsNullOrEmpty(textBox.Text) && e.Key == Key.Return)
			{
				AcceptText(textBox);
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		private void AcceptText(TextBox textBox)
		{
			ValidationString validationString = new EmailValidatorString();
			validationString.Content = textBox.Text;
			validationString.Validate(false);
			if (!validationString.HasError)
			{
				textBox.Clear();
				if (!BIUShareViewModel.ShareView.Receivers.Contains(validationString.Content))
				{
					BIUShareViewModel.ShareView.Receivers.Add(validationString.Content);
				}
			}
		}

		private void SendEMail(object sender, KeyEventArgs e)
		{
			if (sender is TextBox)
			{
				if (e.Key == Key.Return && BIUShareViewModel.ShareView.SendCommand.CanExecute(null))
				{
					this.sendButton.Focus();
					BIUShareViewModel.ShareView.SendCommand.Execute(null);
				}
			}
		}

		private void self_Loaded(object sender, RoutedEventArgs e)
		{
			this.leftGrid.MaxWidth = this.leftGrid.ActualWidth;
			Dispatcher.BeginInvoke((Action)delegate { sendItEmailAddress.Focus(); });
		}

		private void self_Closing(object sender, CancelEventArgs e)
		{
			var isSending = BIUShareViewModel.ShareView.IsSending;
			if (!isSending.HasValue)
			{
				var result = UXMessageBox.Show((NeverShowAgain)null, Strings.IDS_SEND_IT_CANCEL_PROMPT, MessageBoxButton.YesNo);
				if (result == MessageBoxResult.No)
				{
					e.Cancel = true;
					return;
				}
				BIUShareViewModel.ShareView.DeleteShare();
				BIUShareViewModel.ShareView.Close();
			}
		}

		[System.Diagnostics.DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (!_contentLoaded)
			{
				_contentLoaded = true;
				var resourceLocator = new Uri("/MediaHub.Sdk;component/dialogs/biusharedialog.xaml", UriKind.Relative);
				System.Windows.Application.LoadComponent(this, resourceLocator);
			}
		}

		[System.Diagnostics.DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Delegate _CreateDelegate(Type delegateType, string handler)
		{
			return Delegate.CreateDelegate(delegateType, this, handler);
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
				((BIUShareDialog)target).Loaded += new RoutedEventHandler(self_Loaded);
				((BIUShareDialog)target).Closing += new System.ComponentModel.CancelEventHandler(self_Closing);
				return;
			case 2:
				this.leftGrid = (Grid)target;
				return;
			case 3:
				this.sendItEmailAddress = (BIUShareReceivers)target;
				return;
			case 4:
                ((TextBox)target).KeyUp += new KeyEventHandler(SendEMail);
				return;
			case 5:
                ((TextBox)target).KeyUp += new KeyEventHandler(SendEMail);
				return;
			case 6:
				this.sendButton = (Button)target;
				return;
			}
			this._contentLoaded = true;
		}

		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
		internal Grid leftGrid;

		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
		internal BIUShareReceivers sendItEmailAddress;

		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
		internal Button sendButton;

		private bool _contentLoaded;
	}
}
