/*
 * Code-behind for a user control that only loads its XAML layout. It is exported as custom header
 * bar content under the position key "PositionRight4", and MEF's NonShared policy gives each
 * import its own instance.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels.Browsing.Base;
using Elnolin.ViewModels;

namespace Elnolin.Views
{
	/// <summary>
	/// Interaction logic for BIUShareImageAndVideoBrowsingCustomHeader.xaml
	/// </summary>
	[ExportCustomHeaderBarContent("PositionRight4")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class BIUShareImageAndVideoBrowsingCustomHeader : UserControl
	{
		public BIUShareImageAndVideoBrowsingCustomHeader()
		{
			InitializeComponent();
		}
	}
}
