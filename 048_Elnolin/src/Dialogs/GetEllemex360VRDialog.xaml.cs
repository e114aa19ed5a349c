namespace Elnolin.Dialogs
{
	using System;
	using System.Diagnostics;
	using System.Globalization;
	using System.Windows;
	using Ellemex.Framework.UXLibrary.Controls;

	/// <summary>
	/// Dialog for Ellemex360 VR.
	/// </summary>
	public partial class GetEllemex360VRDialog : ToolWindow
	{
		/// <summary>
		/// Dependency property for the never show me again option.
		/// </summary>
		public static readonly DependencyProperty IsNeverShowMeAgainProperty = DependencyProperty.Register( "IsNeverShowMeAgain", typeof( bool ), typeof( GetEllemex360VRDialog ) );

		/// <summary>
		/// Store product id of the app.
		/// </summary>
		private const string EllemexStoreAppId = "STORE_PRODUCT_ID";

		/// <summary>
		/// Constructor.
		/// </summary>
		public GetEllemex360VRDialog( )
		{
			// setting up the data context so the dependency property can also applied to this.
			this.DataContext = this;

			// call the initialize component.
			this.InitializeComponent( );
		}

		/// <summary>
		/// Gets or sets the boolean value.
		/// </summary>
		public bool IsNeverShowMeAgain
		{
			get
			{
				// Registered without metadata, so this reads false until something sets it.
				return ( bool )this.GetValue( GetEllemex360VRDialog.IsNeverShowMeAgainProperty );
			}
			set
			{
				this.SetValue( GetEllemex360VRDialog.IsNeverShowMeAgainProperty, value );
			}
		}
		private void Win_Click( object sender, RoutedEventArgs e )
		{
			// The ms-windows-store scheme is only opened when the major OS version is 10 or more;
			// otherwise the click does nothing.
			if( Environment.OSVersion.Version.Major >= 10 )
			{
				// The shell hands this URI to the Store's protocol handler, which opens the
				// product page for the id in the query.
				Process.Start( string.Format( CultureInfo.CurrentCulture, "ms-windows-store://pdp/?PRODUCTID={0}", EllemexStoreAppId ) );
			}
		}
	}
}
