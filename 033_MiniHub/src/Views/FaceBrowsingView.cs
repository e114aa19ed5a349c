using System.Windows.Controls;

namespace MiniHub.Views
{
    /// <summary>
    /// The view of the face groups (FaceBrowsingViewModel): their stack. Face items are square
    /// (FaceItemWidthToHeightFactor: height = width x factor).
    /// </summary>
    public class FaceBrowsingView : UserControl
    {
        public const double FaceItemWidthToHeightFactor = 1.0;

        public FaceBrowsingView()
        {
            Content = new FaceStackView();
        }
    }
}
