namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
  using Elnolin.Sdk.Features.LastView;
  using Elnolin.Sdk.ViewModels;

  public partial class FacesBrowsingViewModel : FacesBrowsingViewModelBase, IQuickSlideshowPlayer, ISendMailer, IEditImageItemsProvider, ILastViewSupport
  {
  }
}
