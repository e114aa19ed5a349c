/*
 * Code-behind for the taskbar of the "MainViewMode.BIUShareImageAndVideoBrowsing" mode, which only
 * loads its XAML. MEF's NonShared policy creates a new instance for each import.
 */
using System.Windows.Controls;
using Elnolin.Sdk.Attributes;
using Elnolin.ViewModels;
using System.ComponentModel.Composition;

namespace Elnolin.Views
{
	/// <summary>
	/// Interaction logic for BIUShareImageAndVideoBrowsingTaskbar.xaml
	/// </summary>
	[ExportTaskbar("MainViewMode.BIUShareImageAndVideoBrowsing")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class BIUShareImageAndVideoBrowsingTaskbar : UserControl
	{
		public BIUShareImageAndVideoBrowsingTaskbar()
		{
			InitializeComponent();
		}
	}
}
