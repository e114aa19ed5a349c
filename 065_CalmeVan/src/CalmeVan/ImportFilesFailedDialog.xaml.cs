/*
 * Modal dialog that lists the files that failed to import under a message. The static Show makes
 * the application's main window the owner and blocks until the dialog closes. Both properties are
 * set before InitializeComponent, so the XAML bindings, which use the window as DataContext, read
 * them on load.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace CalmeVan
{
	/// <summary>
	/// Interaction logic for ImportFilesFailedDialog.xaml
	/// </summary>
	public partial class ImportFilesFailedDialog : Window
	{
		public string Message { get; set; }

		public IList<String> Files { get; private set; }

		public static void Show(string message, IList<String> files)
		{
			new ImportFilesFailedDialog(message, files)
			{
				Owner = Application.Current.MainWindow
			}.ShowDialog();
		}

		public ImportFilesFailedDialog(string message, IList<String> files)
		{
			Message = message;
			Files = files;
			this.DataContext = this;
			InitializeComponent();
		}

		private void btnYes_Click(object sender, RoutedEventArgs e)
		{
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
                this.DragMove();
            }
		}
	}
}
