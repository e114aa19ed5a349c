namespace Elnolin.Views
{
	using System.ComponentModel.Composition;
	using System.Windows.Controls;

	using Elnolin.Sdk.Attributes;
	using Elnolin.ViewModels;

	/// <summary>
	/// A browsing view for the apple device.
	/// </summary>
	[ExportView("Moveit.DeviceAppleBrowsing")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class DeviceAppleBrowsingView : UserControl
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceAppleBrowsingView"/> class.
		/// </summary>
		public DeviceAppleBrowsingView()
		{
			// Non-shared MEF part, so each import gets its own control with its own XAML tree.
			this.InitializeComponent();
		}
	}
}
