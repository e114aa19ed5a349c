using System.Windows.Controls;

namespace BackItUp.SmartPhone.CommonWindow
{
    /// <summary>
    /// The common window's page shown in its result mode; its DataContext is the window's view model.
    /// </summary>
    public partial class ResultPage : Page
    {
        public ResultPage()
        {
            InitializeComponent();
        }
    }
}
