using System.Windows;
using Ellemex.Framework.UXLibrary.Controls;

namespace Elnolin.Sdk.Dialogs
{
    /// <summary>
    /// Tells that the share was sent; the user may go on to view the shared content
    /// (<see cref="ViewContent"/>) or just close.
    /// </summary>
    public partial class BIUShareFinishDialog : ToolWindow
    {
        public BIUShareFinishDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// True when the user chose to view the shared content.
        /// </summary>
        public bool ViewContent { get; private set; }

        private void ViewButton_Click(object sender, RoutedEventArgs e)
        {
            ViewContent = true;
            Close();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
