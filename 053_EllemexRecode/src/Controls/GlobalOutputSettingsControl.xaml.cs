using System.Windows.Controls;

namespace Ellemex.Recode.Controls
{
    /// <summary>
    /// The output settings of a job list (target, device, folder), over the job list's view model.
    /// </summary>
    public partial class GlobalOutputSettingsControl : UserControl
    {
        public GlobalOutputSettingsControl()
        {
            InitializeComponent();
        }
    }
}
