using System.Windows.Controls;

namespace BackItUp.Theme.CustomControl
{
    /// <summary>
    /// The back/next button of the wizard pages.
    /// </summary>
    public class WizardButton : Button
    {
    }
}
