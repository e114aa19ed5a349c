/*
 * Registers a non-shared FacesGroupView subclass under key "MainViewMode.VideoPlacesGroup", bound
 * to the view model stored under that key.
 */
using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.Views
{
	[ExportView("MainViewMode.VideoPlacesGroup")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class VideoPlacesGroupView : FacesGroupView
	{
		public VideoPlacesGroupView()
		{
			DataContext = Locator.Instance.ViewModels["MainViewMode.VideoPlacesGroup"];
		}
	}
}
