/*
 * Code-behind for the taskbar of the "MainViewMode.BIUShareSlideshowBrowsing" mode, which only
 * loads its XAML. MEF's NonShared policy gives each import its own instance.
 */
using System.Windows.Controls;
using Elnolin.Sdk.Attributes;
using Elnolin.ViewModels;
using System.ComponentModel.Composition;

namespace Elnolin.Views
{
	/// <summary>
	/// Interaction logic for BIUShareSlideshowBrowsingTaskbar.xaml
	/// </summary>
	[ExportTaskbar("MainViewMode.BIUShareSlideshowBrowsing")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class BIUShareSlideshowBrowsingTaskbar : UserControl
	{
		public BIUShareSlideshowBrowsingTaskbar()
		{
			InitializeComponent();
		}
	}
}
