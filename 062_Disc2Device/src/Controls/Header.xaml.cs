using System.Windows.Controls;

namespace Disc2Device.Controls
{
    /// <summary>
    /// Interaction logic for Header.xaml
    /// </summary>
    public partial class Header : UserControl
    {
        public Header()
        {
            // InitializeComponent loads Header.xaml; separator_dark exists only after this call.
            InitializeComponent();
        }
    }
}
