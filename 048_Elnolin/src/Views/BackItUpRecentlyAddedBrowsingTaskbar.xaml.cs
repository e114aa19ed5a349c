using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
	/// <summary>
	/// Interaction logic for BackItUpRecentlyAddedBrowsingTaskbar.xaml
	/// </summary>
	[ExportTaskbar("MainViewMode.BackItUpRecentlyAddedImageAndVideoBrowsing")]
    [ExportTaskbar("MainViewMode.BackItUpRecentlyAddedMusicBrowsing")]
    [ExportTaskbar("MainViewMode.BackItUpRecentlyAddedBrowsing")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class BackItUpRecentlyAddedBrowsingTaskbar : UserControl
	{
		/// <summary>Initializes a new instance of the <see cref="BackItUpRecentlyAddedBrowsingTaskbar" /> class.</summary>
		public BackItUpRecentlyAddedBrowsingTaskbar()
		{
			// A single taskbar class serves both recently-added browsing modes and the combined
			// mode, with a new instance for each export.
			InitializeComponent();
		}
	}
}
