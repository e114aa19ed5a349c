using System.ComponentModel.Composition;
using System.Windows.Controls;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace MiniHub.Views
{
    /// <summary>
    /// The view of the face groups (FaceBrowsingViewModel): their stack. Face items are square
    /// (FaceItemWidthToHeightFactor: height = width x factor).
    /// </summary>
    [ExportView("MainViewMode.FaceBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FaceBrowsingView : UserControl
    {
        public const double FaceItemWidthToHeightFactor = 1.0;

        public FaceBrowsingView()
        {
            Content = new FaceStackView();
            DataContext = Locator.Instance.ViewModels["MainViewMode.FaceBrowsing"];
        }
    }
}
