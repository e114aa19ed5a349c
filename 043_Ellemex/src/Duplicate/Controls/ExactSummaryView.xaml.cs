/*
 * Code-behind that only loads the control's markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// Interaction logic for ExactSummaryView.xaml
    /// </summary>
    public partial class ExactSummaryView : UserControl
    {
        public ExactSummaryView()
        {
            InitializeComponent();
        }
    }
}
