/*
 * Exports a single last-view entry under the faces contract name, set up to return to the image
 * library with face browsing as its content view mode. The first read of the static getter builds
 * the entry from the container and stores it in a static field. Later reads return that same
 * instance. A separate exported subclass gives the container a constructible type that receives
 * the main view model through its constructor.
 */
namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
  using System.ComponentModel.Composition;
  using System.Diagnostics.CodeAnalysis;
  using Elnolin.Plugins.FaceRecognition.Resources;
  using Elnolin.Sdk;
  using Elnolin.Sdk.Composition;
  using Elnolin.Sdk.Features.LastView;
  using Elnolin.Sdk.ViewModels;

  static class FacesLastViews
  {
    public const string FacesContractName = "Image.Faces";

    static ContentLastView facesLastView;

    [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Used via MEF.")]
    [Export(FacesContractName, typeof(ILastView))]
    internal static ILastView Faces
    {
      get
      {
        if (facesLastView == null)
        {
          facesLastView = CompositionHelper.Default.Container.GetExportedValue<ContentLastView>();
          facesLastView.Name = FacesContractName;
          facesLastView.NeededPlugins = new[] { "AppStore.Plugin", "FaceRecognition.Plugin" };
          // The "as" cast leaves the target view null when the exported view model is not a
          // MainViewModelBase.
          facesLastView.TargetView = CompositionHelper.Default.Container.GetExportedValue<ViewModelBase>("MainViewMode.ImageLibrary") as MainViewModelBase;
          facesLastView.ViewMode = "MainViewMode.ImageLibrary";
          facesLastView.ItemContext = FaceItemViewMode.FaceMainBrowsing;
          facesLastView.ContentViewMode = "MainViewMode.FaceBrowsing";
        }
        return facesLastView;
      }
    }
  }

  /// <summary>
  /// Because of NonShared, each container request for this type builds a new instance. The static
  /// field in FacesLastViews is what keeps one.
  /// </summary>
  [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Used via MEF.")]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  [Export]
  class ContentLastView : Elnolin.Sdk.Features.LastView.ContentLastView
  {
    [ImportingConstructor]
    public ContentLastView(Sdk.ViewModels.IMainViewModel mainView) : base(mainView)
    {
    }
  }
}
