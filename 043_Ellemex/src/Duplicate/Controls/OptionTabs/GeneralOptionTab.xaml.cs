/*
 * Code-behind for an option tab that creates a GeneralOptionViewModel as its data context and
 * reports itself as the tab selected by default.
 */
using OptionDialog = Ellemex.Duplicate.Controls.OptionDialogs;
using System.Windows.Controls;

namespace Ellemex.Duplicate.Controls.OptionTabs
{
	/// <summary>
	/// Interaction logic for GeneralOptionTab.xaml
	/// </summary>
	public partial class GeneralOptionTab : OptionTab
	{
		GeneralOptionViewModel viewModel;
		public GeneralOptionTab()
		{
			this.InitializeComponent();
			viewModel = new GeneralOptionViewModel();
			this.DataContext = viewModel;
		}

		public override bool IsDefaultSelected
		{
			get
			{
				return true;
			}
		}
	}
}
