using System.Windows.Controls;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    ///     Interaction logic for SummaryPanelBase.xaml
    /// </summary>
    public partial class SummaryPanelBase
    {
        /// <summary>
        /// This base panel declares no content of its own.
        /// </summary>
        public SummaryPanelBase()
        {
            InitializeComponent();
        }
    }
}
