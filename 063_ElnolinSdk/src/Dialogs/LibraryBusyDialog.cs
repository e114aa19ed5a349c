using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ellemex.Framework.UXLibrary.Controls;

namespace Elnolin.Sdk.Dialogs
{
    /// <summary>
    /// The box shown while the library works on a long job (e.g. removing folders): a running
    /// progress bar and, when the job can be cancelled, the framework's Cancel button, which runs
    /// CancelCommand.
    /// </summary>
    public class LibraryBusyDialog : ToolWindow
    {
        public LibraryBusyDialog()
        {
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Content = new ProgressBar { IsIndeterminate = true, Width = 300, Height = 16, Margin = new Thickness(16) };
            PredefinedButtonClick += (sender, e) =>
            {
                if (e.Button == PredefinedButtonId.Cancel && CancelCommand != null && CancelCommand.CanExecute(null))
                {
                    CancelCommand.Execute(null);
                }
            };
        }

        /// <summary>
        /// Shows the Cancel button.
        /// </summary>
        public bool CanCancel
        {
            get { return PredefinedButtons != null && PredefinedButtons.Length > 0; }
            set { PredefinedButtons = value ? new[] { PredefinedButtonId.Cancel } : new PredefinedButtonId[0]; }
        }

        public ICommand CancelCommand { get; set; }
    }
}
