/*
 * Custom modal message window whose numeric buttons argument picks the captions and visibility of
 * a confirm button and a deny button; MessageBoxResult records which one was pressed. The static
 * Show overloads set the main window as owner, block on ShowDialog and then discard the instance,
 * so only callers that construct the window themselves can read the result.
 */
using System;
using System.Windows;
using System.Windows.Input;
using CalmeVan.Resources;

namespace CalmeVan
{
	/// <summary>
	/// Interaction logic for MessageBox.xaml
	/// </summary>
	public partial class MessageBox : Window
	{
		public string Message { get; private set; }

		public Visibility ConfirmButtonVisible { get; private set; }
		public String ConfirmButtonCaption { get; private set; }
		public Visibility DenyButtonVisible { get; private set; }
		public String DenyButtonCaption { get; private set; }

		public System.Windows.MessageBoxResult MessageBoxResult { get; private set; }

		private int buttons;
		/// <summary>
		/// Set for button codes 6 and 13; it switches the recorded results from OK and Cancel to
		/// Yes and No.
		/// </summary>
		private bool yesNo;

		/// <summary>
		/// Shows the message with an OK button.
		/// </summary>
		public static void Show(string message)
		{
			Show(message, 1);
		}

		public static void Show(string message, int buttons)
		{
			new MessageBox(CalmeVan.Resources.Strings.IDS_APPLICATION_TITLE, message, buttons)
			{
				Owner = Application.Current.MainWindow
			}.ShowDialog();
		}

		public static void Show(string title, string message, int buttons)
		{
			new MessageBox(title, message, buttons)
			{
				Owner = Application.Current.MainWindow
			}.ShowDialog();
		}

		public MessageBox(string title, string message, int buttons)
		{
			this.Title = title;
			this.Message = message;
			this.buttons = buttons;

			// Accepted codes: 1 gives OK only, 3 gives OK and Cancel, 6 gives Yes only, and 13
			// gives Yes and No. Any other value throws before the window is initialized.
			if(buttons == 1)
			{
				ConfirmButtonCaption = CalmeVan.Resources.Strings.IDS_OK;
				ConfirmButtonVisible = Visibility.Visible;
				DenyButtonVisible = Visibility.Collapsed;
			}
			else if(buttons == 3)
			{
				ConfirmButtonCaption = CalmeVan.Resources.Strings.IDS_OK;
				ConfirmButtonVisible = Visibility.Visible;
				DenyButtonCaption = CalmeVan.Resources.Strings.IDS_CANCEL;
				DenyButtonVisible = Visibility.Visible;
			}
			else if(buttons == 6)
			{
				ConfirmButtonCaption = CalmeVan.Resources.Strings.IDS_YES;
				ConfirmButtonVisible = Visibility.Visible;
				DenyButtonVisible = Visibility.Collapsed;
				yesNo = true;
			}
			else if(buttons == 13)
			{
				ConfirmButtonCaption = CalmeVan.Resources.Strings.IDS_YES;
				ConfirmButtonVisible = Visibility.Visible;
				DenyButtonCaption = CalmeVan.Resources.Strings.IDS_NO;
				DenyButtonVisible = Visibility.Visible;
				yesNo = true;
			}
			else
			{
				throw new ArgumentException("buttons");
			}
			// Closing through the title bar button leaves None, which lets callers tell a
			// dismissal apart from either button.
			MessageBoxResult = System.Windows.MessageBoxResult.None;

			this.DataContext = this;
			InitializeComponent();
		}

		private void btnYes_Click(object sender, RoutedEventArgs e)
		{
			MessageBoxResult = (yesNo ? System.Windows.MessageBoxResult.Yes : System.Windows.MessageBoxResult.OK);
			this.Close();
		}
		private void btnNo_Click(object sender, RoutedEventArgs e)
		{
			// With code 3 the deny button yields Cancel; with code 13 it yields No.
			MessageBoxResult = (yesNo ? System.Windows.MessageBoxResult.No : System.Windows.MessageBoxResult.Cancel);
			this.Close();
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void TitleBar_MouseMove(object sender, MouseEventArgs e)
		{
            if(e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
		}
	}
}
