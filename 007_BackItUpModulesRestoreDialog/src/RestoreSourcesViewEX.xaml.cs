using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace BackItUp.Modules.Restore
{
    /// <summary>
    /// The view of <see cref="RestoreSourcesViewModel"/>, created by 012's ViewController under the name "RestoreSourcesViewEX".
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class RestoreSourcesViewEX : UserControl
    {
        public RestoreSourcesViewEX()
        {
            InitializeComponent();
        }

        [Import]
        public RestoreSourcesViewModel ViewModel
        {
            get { return DataContext as RestoreSourcesViewModel; }
            set { DataContext = value; }
        }
    }
}
