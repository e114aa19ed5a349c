/*
 * Slideshow option tab whose constructor only loads its markup.
 */
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.OptionTabs
{
	[ExportOptionTab(6000.0)]
	public partial class SlideshowOptionTab : OptionTab
	{
		public SlideshowOptionTab()
		{
			InitializeComponent();
		}
	}
}
