/*
 * Window that offers to start the external launcher through CalmeVanHelper.LaunchEllemexStart,
 * plus a FAQ link chosen by UI culture when web links are allowed.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using CalmeVan.Resources;

namespace CalmeVan
{
	/// <summary>
	/// LaunchEllemexStartMessageBox.xaml 的交互逻辑
	/// </summary>
	public partial class LaunchEllemexStartMessageBox : Window
	{
		public LaunchEllemexStartMessageBox()
		{
			this.DataContext = this;
			InitializeComponent();
		}

        public bool CanShowFAQButton
		{
			get
			{
				return CalmeVanHelper.CanOpenWebLink;
			}
		}

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
			if(CalmeVanHelper.CanOpenWebLink)
            {
				// Only the exact culture name de-DE gets the German page; other German cultures
				// such as de-AT fall to the default page.
				if(System.Globalization.CultureInfo.CurrentUICulture.Name == "de-DE")
				{
					Process.Start("https://faq.example/?p=19436&lang=de");
				}
                else
                {
					Process.Start("https://faq.example/?p=18771");
				}
			}
		}

        private void StartButton_Click(object sender, RoutedEventArgs e)
		{
			// The launch result is ignored; the window closes either way.
			CalmeVanHelper.LaunchEllemexStart(null);

			this.Close();
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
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
