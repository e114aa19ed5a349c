/*
 * A UserControl that only loads its XAML and holds two bool dependency properties, IsItemMouseOver
 * and IsItemSelected, both false by default. Their registration fields are private, so code
 * outside the class reaches them through the CLR wrappers.
 */
using System.Windows;
using System.Windows.Controls;

namespace Elnolin.Sdk.Controls
{	
    public partial class OfflineControl : UserControl
    {		
		public OfflineControl()
        {
			InitializeComponent();
        }
		
		#region DependencyProperties
		public bool IsItemMouseOver
		{
			get { return (bool)GetValue(IsItemMouseOverProperty); }
			set { SetValue(IsItemMouseOverProperty, value); }
		}
		/// <summary>
		/// Identifies the  MouseOver dependency property.
		/// </summary>
		private static readonly DependencyProperty IsItemMouseOverProperty = DependencyProperty.Register("IsItemMouseOver", typeof(bool), typeof(OfflineControl), new UIPropertyMetadata(false));

		public bool IsItemSelected
		{
			get { return (bool)GetValue(IsItemSelectedProperty); }
			set { SetValue(IsItemSelectedProperty, value); }
		}
		/// <summary>
		/// Identifies the IsItemSelected dependency property.
		/// </summary>
		private static readonly DependencyProperty IsItemSelectedProperty = DependencyProperty.Register("IsItemSelected", typeof(bool), typeof(OfflineControl), new UIPropertyMetadata(false));
		#endregion
    }
}
