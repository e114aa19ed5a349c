namespace Elnolin.Views
{
	using System.ComponentModel.Composition;
	using System.Windows.Controls;

	using Elnolin.Sdk.Attributes;
	using Elnolin.ViewModels;

	/// <summary>
	/// A taskbar for the device info browsing.
	/// </summary>
	[ExportTaskbar("Moveit.DeviceInfoBrowsing")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class DeviceInfoBrowsingTaskbar : UserControl
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceInfoBrowsingTaskbar"/> class.
		/// </summary>
		public DeviceInfoBrowsingTaskbar()
		{
			// Non-shared MEF part, so each import gets its own taskbar instance built from XAML.
			this.InitializeComponent();
		}
	}
}
