/*
 * Creates a new subfolder inside the parent folder passed to the constructor, using the name typed
 * into the FolderName box. OnOK joins the parent path and the typed name and calls
 * Directory.CreateDirectory. On success it sets DialogResult to true and closes. On one of the
 * caught exceptions it shows the exception message in ErrorText and leaves the dialog open. Each
 * edit of the name recomputes IsValidFolderName and hides the error again.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace Ellemex.Framework.Picker
{
    /// <summary>
    /// Interaction logic for NewFolderDialog.xaml
    /// </summary>
    internal partial class NewFolderDialog : UXLibrary.Controls.ToolWindow
    {
        public static readonly DependencyProperty IsValidFolderNameProperty =
            DependencyProperty.Register("IsValidFolderName", typeof(bool), typeof(NewFolderDialog));

        /// <summary>
        /// Stored before InitializeComponent and read only in OnOK.
        /// </summary>
        private readonly String parentFolder;

        public NewFolderDialog(String ParentFolder)
        {
            parentFolder = ParentFolder;
            InitializeComponent();
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            String NewFolderPath = Path.Combine(parentFolder, FolderName.Text);
            // Each caught exception is stored here so that a single branch below decides between
            // closing and showing the error. Exception types not listed below are not caught here.
            Exception exception = null;

            try
            {
                Directory.CreateDirectory(NewFolderPath);
            }
            // types of exception from http://msdn.microsoft.com/en-us/library/system.io.directory.createdirectory.aspx
            catch (ArgumentException ae)
            { exception = ae; }
            catch (DirectoryNotFoundException de)
            { exception = de; }
            catch (PathTooLongException pe)
            { exception = pe; }
            catch (IOException ioe)
            { exception = ioe; }
            catch (UnauthorizedAccessException ue)
            { exception = ue; }
            catch (NotSupportedException ne)
            { exception = ne; }

            // Directory.CreateDirectory does not fail when the folder already exists, so typing an
            // existing name also ends here as a success.
            if (exception == null)
            {
                DialogResult = true;
                Close();
            }
            else
            {
                ErrorText.Text = exception.Message;
                ErrorText.Visibility = Visibility.Visible;
            }
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public bool IsValidFolderName
        {
            get { return (bool)GetValue(IsValidFolderNameProperty); }
            set { SetValue(IsValidFolderNameProperty, value); }
        }

        private void FolderName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only emptiness is checked here, so any non-empty name counts as valid.
            IsValidFolderName = FolderName.Text.Length > 0;
            ErrorText.Visibility = Visibility.Hidden;
        }
    }
}
