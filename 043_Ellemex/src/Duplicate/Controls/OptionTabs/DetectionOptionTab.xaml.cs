/*
 * Code-behind for an option tab that creates a DetectionOptionViewModel and uses it as its data
 * context. The view model reads its values from settings when it is built. The tab reports that it
 * is not selected by default.
 */
using System.Windows.Controls;
using System.Windows.Media.Animation;
using OptionDialog = Ellemex.Duplicate.Controls.OptionDialogs;

namespace Ellemex.Duplicate.Controls.OptionTabs
{
	/// <summary>
	/// Interaction logic for DetectionOptionTab.xaml
	/// </summary>
	public partial class DetectionOptionTab : OptionTab
	{
		DetectionOptionViewModel viewModel;
		public DetectionOptionTab()
		{
			this.InitializeComponent();
			viewModel = new DetectionOptionViewModel();
			this.DataContext = viewModel;
		}

		public override bool IsDefaultSelected
		{
			get
			{
				return false;
			}
		}
	}
}
