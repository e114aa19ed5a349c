/*
 * Registers a non-shared FacesGroupView subclass under key "MainViewMode.ImpagePlacesGroup", bound
 * to the view model stored under that key.
 */
using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.Views
{
	[ExportView("MainViewMode.ImpagePlacesGroup")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class ImagePlacesGroupView : FacesGroupView
	{
		public ImagePlacesGroupView()
		{
			DataContext = Locator.Instance.ViewModels["MainViewMode.ImpagePlacesGroup"];
		}
	}
}
