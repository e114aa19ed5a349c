using System.Windows.Controls;

namespace Ellemex.Recode.ViewModels
{
    /// <summary>
    /// Interaction logic for TrimView.xaml. The live guide keeps the page shown as its level value
    /// (TrimViewIndex); RangeSlider picks the guide step from it.
    /// </summary>
    public partial class TrimView : UserControl
    {
        public enum TrimViewIndex
        {
            twoDraggers, oneDragger
        }

        public TrimView()
        {
            InitializeComponent();
        }
    }
}
