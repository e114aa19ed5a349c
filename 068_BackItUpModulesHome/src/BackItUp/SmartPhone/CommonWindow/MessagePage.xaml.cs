using System.Windows.Controls;

namespace BackItUp.SmartPhone.CommonWindow
{
    /// <summary>
    /// The common window's page shown in its message mode; its DataContext is the window's view model.
    /// </summary>
    public partial class MessagePage : Page
    {
        public MessagePage()
        {
            InitializeComponent();
        }
    }
}
