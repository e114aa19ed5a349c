using System.Windows.Controls;

namespace Ellemex.Recode.ViewModels
{
    /// <summary>
    /// Interaction logic for VideoEditingView.xaml. The live guide keeps the page shown as its level value
    /// (VideoEditingViewIndex); RangeSlider picks the guide step from it.
    /// </summary>
    public partial class VideoEditingView : UserControl
    {
        public enum VideoEditingViewIndex
        {
            trim, crop
        }

        public VideoEditingView()
        {
            InitializeComponent();
        }
    }
}
