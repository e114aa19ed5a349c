/*
 * Shows a dialog that creates a subfolder, named by the FolderName text box, under the parent
 * folder given at construction. Each text change recomputes IsValidFolderName and hides any
 * earlier error. OnOK tries to create the directory. On success it sets DialogResult to true and
 * closes; on a caught failure it shows the exception message and stays open.
 */
using System;
using System.Windows;
using System.IO;

namespace Ellemex.Framework.Picker
{
	/// <summary>
	/// Interaction logic for NewFolderDialog.xaml
	/// </summary>
	internal partial class NewFolderDialog : UXLibrary.Controls.ToolWindow
	{
		public static readonly DependencyProperty IsValidFolderNameProperty = DependencyProperty.Register("IsValidFolderName", typeof(Boolean), typeof(NewFolderDialog));

		private readonly String parentFolder;

		public NewFolderDialog(String ParentFolder)
		{
		    parentFolder = ParentFolder;
			InitializeComponent();
		}

		private void OnOK(object sender, RoutedEventArgs e)
		{
			// If the typed name is an absolute path, Path.Combine returns that path unchanged, so
			// the folder is created outside parentFolder.
			String path = Path.Combine(parentFolder, FolderName.Text);
			Exception createException = null;

			try
			{
				// CreateDirectory does not throw when the directory already exists, so an existing
				// name also closes the dialog as a success.
				Directory.CreateDirectory(path);
			}
			catch (ArgumentException x)
			{
				createException = x;
			}
			catch (DirectoryNotFoundException x)
			{
				createException = x;
			}
			catch (PathTooLongException x)
			{
				createException = x;
			}
			catch (IOException x)
			{
				createException = x;
			}
			catch (UnauthorizedAccessException x)
			{
				createException = x;
			}
			catch (NotSupportedException x)
			{
				createException = x;
			}

			if (createException == null)
			{
				DialogResult = true;
				Close();
			}
			else
			{
				ErrorText.Text = createException.Message;
				ErrorText.Visibility = Visibility.Visible;
			}
		}

		private void OnCancel(object sender, RoutedEventArgs e)
		{
			Close();
		}

		public bool IsValidFolderName
		{
			get { return (Boolean)GetValue(IsValidFolderNameProperty); }
			set { SetValue(IsValidFolderNameProperty, value); }
		}

		private void FolderName_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
		{
			// Only emptiness is checked here; bad characters or access problems show up later as
			// the OnOK error text.
			IsValidFolderName = FolderName.Text.Length > 0;
			ErrorText.Visibility = Visibility.Collapsed;
		}
	}
}
