/*
 * Code-behind for the taskbar of the "MainViewMode.BIUShareMusicBrowsing" mode, which only loads
 * its XAML. Each import gets a fresh NonShared instance.
 */
using System.Windows.Controls;
using Elnolin.Sdk.Attributes;
using Elnolin.ViewModels;
using System.ComponentModel.Composition;

namespace Elnolin.Views
{
	/// <summary>
	/// Interaction logic for BIUShareMusicBrowsingTaskbar.xaml
	/// </summary>
	[ExportTaskbar("MainViewMode.BIUShareMusicBrowsing")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class BIUShareMusicBrowsingTaskbar : UserControl
	{
		public BIUShareMusicBrowsingTaskbar()
		{
			InitializeComponent();
		}
	}
}
