/*
 * Update option tab that hides itself when loaded if its ExtensionsHost panel has no children.
 */
using System.Windows;
using System.Windows.Controls;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.OptionTabs
{
	public partial class UpdateOptionTab : OptionTab
	{
		public UpdateOptionTab()
		{
			base.OptionTabId = "UpdateOptionTab";
			InitializeComponent();
			base.Loaded += UpdateOptionTab_Loaded;
		}

		private void UpdateOptionTab_Loaded(object sender, RoutedEventArgs e)
		{
			// The check runs on each load, so the tab stays collapsed until content has been
			// added.
			if (ExtensionsHost.Children.Count <= 0)
			{
				base.Visibility = Visibility.Collapsed;
			}
		}
	}
}
