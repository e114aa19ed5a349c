/*
 * Code-behind for the no-job home view: MEF imports the shared NoneJobHomeViewModel into
 * DataContext, and the control forwards its Loaded and Unloaded events to it.
 */
using Microsoft.Practices.Prism.Regions;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace BackItUp.Modules.Home
{
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class NoneJobHomeView : UserControl
    {
        /// <summary>
        /// The getter casts DataContext with as, so it yields null when DataContext holds another
        /// type.
        /// </summary>
        [Import]
        public NoneJobHomeViewModel ViewModel
        {
            get
            {
                return DataContext as NoneJobHomeViewModel;
            }
            set
            {
                DataContext = value;
            }
        }

        public NoneJobHomeView()
        {
            InitializeComponent();
        }

        ~NoneJobHomeView()
        {
        }

        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.ViewModel.Loaded(sender, e);
        }

        private void UserControl_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.ViewModel.Unloaded(sender, e);
        }
    }
}
