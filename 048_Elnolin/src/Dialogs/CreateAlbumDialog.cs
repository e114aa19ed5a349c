using System.Windows;
using System.Windows.Controls;

namespace Elnolin.Dialogs
{
    /// <summary>
    /// Asks the user for the name of a new album (watchlist): the name dialog of groups
    /// (<see cref="CreateGroupDialog"/>: OK only for a name that is not blank, no characters a file
    /// name can't hold) with the caption as its title and the prompt and description above the name.
    /// </summary>
    public static class CreateAlbumDialog
    {
        /// <summary>
        /// Returns the name entered, or null when the user cancels.
        /// </summary>
        public static string Show(string prompt, string description, string caption, string defaultName)
        {
            var dialog = new CreateGroupDialog
            {
                Title = caption,
                GroupName = defaultName,
                Owner = Application.Current != null ? Application.Current.MainWindow : null
            };

            var panel = dialog.Content as Panel;
            if (panel != null)
            {
                panel.Children.Insert(0, new TextBlock { Text = description, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 8) });
                panel.Children.Insert(0, new TextBlock { Text = prompt, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 4) });
            }

            dialog.ShowDialog();
            return dialog.Result == MessageBoxResult.OK ? dialog.GroupName : null;
        }
    }
}
