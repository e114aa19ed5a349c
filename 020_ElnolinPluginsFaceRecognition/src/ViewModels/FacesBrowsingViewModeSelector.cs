/*
 * Adds a selector to the image library view mode, exported with weight 1.0, that points at the
 * face browsing view mode and its main item context. The selector is always enabled.
 */
namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
  using System.ComponentModel.Composition;
  using Elnolin.Plugins.FaceRecognition.Resources;
  using Elnolin.Sdk;
  using Elnolin.Sdk.Attributes;
  using Elnolin.Sdk.Composition;

  [ExportViewModeSelector("MainViewMode.ImageLibrary", 1.0)]
  public class FacesBrowsingViewModeSelector : IClickableViewModeSelector
  {
    public string Title
    {
      get
      {
        return Strings.IDS_PLUGIN_FACES_FACES;
      }
    }

    public object ViewMode
    {
      get
      {
        return "MainViewMode.FaceBrowsing";
      }
    }

    public object ItemContext
    {
      get
      {
        return FaceItemViewMode.FaceMainBrowsing;
      }
    }

    public bool IsEnabled
    {
      get
      {
        return true;
      }
    }

    public void HandleSelectorClicked()
    {
      // Looks up the face browsing view model from the container. The null check covers the case
      // where none is exported. The overview command runs only when it reports it can execute, so
      // a click may do nothing.
      var faces = CompositionHelper.Default.Container.GetExportedValueOrDefault<FacesBrowsingViewModel>();
      if (faces != null && faces.OverviewCommand.CanExecute(null))
      {
        faces.OverviewCommand.Execute(null);
      }
    }
  }
}
