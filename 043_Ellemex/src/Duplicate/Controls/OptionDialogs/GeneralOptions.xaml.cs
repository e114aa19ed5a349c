using System.Windows.Controls;

namespace Ellemex.Duplicate.Controls.OptionDialogs
{
    /// <summary>
    /// Interaction logic for GeneralOptions.xaml
    /// </summary>
    public partial class GeneralOptions : UserControl
    {
        /// <summary>
        /// Code-behind with no logic; all behaviour comes through bindings to the DataContext.
        /// </summary>
        public GeneralOptions()
        {
            InitializeComponent();
        }
    }
}
