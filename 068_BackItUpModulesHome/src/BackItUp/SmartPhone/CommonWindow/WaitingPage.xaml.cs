using System.Windows.Controls;

namespace BackItUp.SmartPhone.CommonWindow
{
    /// <summary>
    /// The common window's page shown in its waiting mode; its DataContext is the window's view model.
    /// </summary>
    public partial class WaitingPage : Page
    {
        public WaitingPage()
        {
            InitializeComponent();
        }
    }
}
