using System.Windows.Controls;

namespace Elnolin.Views
{
  /// <summary>
  /// Interaction logic for ImageVideoPlacesStackView.xaml
  /// </summary>
  public partial class ImageVideoPlacesStackView : UserControl
  {
    /// <summary>
    /// Hosts the place stack layouts; it has no logic beyond the markup.
    /// </summary>
    public ImageVideoPlacesStackView()
    {
      InitializeComponent();
    }
  }
}
