/*
 * Dialog that shows one of two resource descriptions, HEVC or RAW, chosen by the constructor flag,
 * and links to a matching store product page. The flag isHEIC decides both the extDescription
 * text, which the XAML binds through the window's own DataContext, and which page the hyperlink
 * opens.
 */
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Input;

namespace CalmeVan
{
    /// <summary>
    /// HEICExtensionDialog.xaml 的交互逻辑
    /// </summary>
    public partial class HEICExtensionDialog : Window
    {
        private bool isHEIC = true;
        public HEICExtensionDialog(bool bHEIC)
        {
            InitializeComponent();
            isHEIC = bHEIC;
            this.DataContext = this;
        }

        public string extDescription
        {
            get
            {
                if (isHEIC)
                {
                    return CalmeVan.Resources.Strings.IDS_HEVC_DESCRIPTION;
                }
                else
                    return CalmeVan.Resources.Strings.IDS_RAW_DESCRIPTION;
            }
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // When CalmeVanHelper.CanOpenWebLink is false the click does nothing.
            if (CalmeVanHelper.CanOpenWebLink)
            {
                if (isHEIC)
                {
                    // string.Format with no placeholders returns the URI string unchanged.
                    Process.Start(string.Format(CultureInfo.CurrentCulture, "ms-windows-store://pdp/?PRODUCTID=9NMZLZ57R3T7"));
                }
                else
                {
                    Process.Start(string.Format(CultureInfo.CurrentCulture, "ms-windows-store://pdp/?PRODUCTID=9NCTDW2W1BH8"));
                }
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// DragMove throws unless the left button is down, hence the check.
        /// </summary>
        private void TitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
