using System.Windows.Controls;

namespace BackItUp.Theme.CustomControl
{
    /// <summary>
    /// The large button that starts a backup on the home page.
    /// </summary>
    public class BackupButton : Button
    {
    }
}
