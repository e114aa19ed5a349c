/*
 * Code-behind for a user control whose content lives entirely in its XAML; the constructor only
 * loads that markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// Interaction logic for BalloonTipContentView.xaml
    /// </summary>
    public partial class BalloonTipContentView : UserControl
    {
        public BalloonTipContentView()
        {
            InitializeComponent();
        }
    }
}
