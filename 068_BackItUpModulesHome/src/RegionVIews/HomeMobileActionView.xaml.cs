/*
 * Code-behind for a user control that MEF exports as a single shared instance. Its imported
 * HomeMobileActionViewModel is stored as the DataContext, so the XAML bindings resolve against it.
 * Reading ViewModel returns null when the DataContext holds some other type.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace BackItUp.Modules.Home.RegionVIews
{
    /// <summary>
    /// Interaction logic for HomeMobileActionView.xaml
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class HomeMobileActionView : UserControl
    {
        public HomeMobileActionView()
        {
            InitializeComponent();
        }

        [Import]
        public HomeMobileActionViewModel ViewModel
        {
            get
            {
                return DataContext as HomeMobileActionViewModel;
            }
            set
            {
                DataContext = value;
            }
        }
    }
}
