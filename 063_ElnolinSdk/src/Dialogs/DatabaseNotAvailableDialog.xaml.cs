/*
 * Shows a database-unavailable notice whose second text block joins two localized strings with a
 * space, and closes when its button is clicked.
 */
#pragma warning disable CA1823

using System.Windows;
using System.Windows.Controls;
using Resources = Elnolin.Sdk.Resources.Strings;
using System.Diagnostics.CodeAnalysis;

namespace Elnolin.Sdk.Dialogs
{
    using Ellemex.Framework.UXLibrary.Controls;

    /// <summary>
    /// Interaction logic for DatabaseNotAvailableDialog.xaml
    /// </summary>
    public partial class DatabaseNotAvailableDialog
    {
        public DatabaseNotAvailableDialog()
        {
            InitializeComponent();
            // Runs after InitializeComponent because Content_2 only exists once the XAML has
            // loaded.
            Content_2.Text = Sdk.Resources.Strings.IDS_DATABASE_NOT_AVAILABLE_DESCRIPTION3 + " " +
                             Sdk.Resources.Strings.IDS_DATABASE_NOT_AVAILABLE_DESCRIPTION4;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
