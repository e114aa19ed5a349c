using System.Windows.Controls;

namespace Ellemex.Recode.ViewModels
{
    /// <summary>
    /// Interaction logic for CropPanView.xaml. The live guide keeps the page shown as its level value
    /// (CropPanViewIndex); RangeSlider picks the guide step from it.
    /// </summary>
    public partial class CropPanView : UserControl
    {
        public enum CropPanViewIndex
        {
            fourDraggers, oneDragger
        }

        public CropPanView()
        {
            InitializeComponent();
        }
    }
}
