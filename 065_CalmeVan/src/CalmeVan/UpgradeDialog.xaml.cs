//---------- STARTING OF SOURCE -------------------------------
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace CalmeVan
{
	/// <summary>
	/// Interaction logic for UpgradeDialog.xaml
	/// </summary>
	public partial class UpgradeDialog : Window
	{
		public string Version { get; set; }

		public string ReleaseNote { get; set; }

		public List<string> DetailInformation
		{
			get
			{
				return detailInformation;
			}
			set
			{
				detailInformation = value;
			}
		}
		private List<string> detailInformation = new List<string>();

        private Ellemex.License.EllemexApplicationId applicationId;
        private bool mandatory;

        public UpgradeDialog(Ellemex.License.EllemexApplicationId applicationId, bool mandatory, string version, string releaseNote)
		{
            this.applicationId = applicationId;
            this.mandatory = mandatory;
			this.Version = version;
			if(!string.IsNullOrEmpty(releaseNote))
			{
				// Splitting on both CR and LF and removing empty entries gives one item per text
				// line whatever the line endings: a note of two lines separated by CRLF and a
				// blank line yields exactly two items.
				DetailInformation.AddRange(releaseNote.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries));
			}

			this.DataContext = this;
			InitializeComponent();
		}

		private void skip_Click(object sender, RoutedEventArgs e)
		{
			// Skipping a mandatory update shuts the whole application down after the dialog
			// closes; skipping an optional one just closes the dialog.
			this.Close();
            if(mandatory)
            {
				Application.Current.Shutdown();
            }
		}

		/// <summary>
		/// Bound by the XAML; it is false for mandatory updates.
		/// </summary>
		public bool CanShowCloseButton
		{
			get
			{
				return !mandatory;
			}
		}

        private void upgrade_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
			// The launcher receives one quoted argument that carries the update page request and
			// the application id as an integer. The app then shuts down whether or not the launch
			// succeeded.
			CalmeVanHelper.LaunchEllemexStart("\"--ns-arguments={'type':'open', 'page':'update','appid':'" + ((int)applicationId).ToString() + "'}\"");
			Application.Current.Shutdown();
		}

		private void TitleBar_MouseMove(object sender, MouseEventArgs e)
		{
            if(e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
			}
		}
	}
}
//---------- ENDING OF SOURCE ---------------------------------
