/*
 * Opens a dialog with a hosted WinForms browser that loads a request form, choosing the page by
 * the UI language. The page's script can call Submit on ScriptObject to close the dialog.
 */
using System.Windows;
using System;
using System.Windows.Forms.Integration;
using System.Windows.Forms;
using System.Globalization;

namespace BraveRex.Controls
{
    /// <summary>
    /// Must be COM-visible because the WinForms WebBrowser hands ObjectForScripting to page script
    /// through COM.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ScriptObject
    {
        private WebBrowserDialog dialog;
        public ScriptObject(WebBrowserDialog dialog)
        {
            this.dialog = dialog;
        }

        public void Submit()
        {
            dialog.Close();
        }
    }
    /// <summary>
    /// WebBrowserDialog.xaml 的交互逻辑
    /// </summary>
    public partial class WebBrowserDialog : Window
    {
        public WebBrowserDialog()
        {
            InitializeComponent();
            browser.ObjectForScripting = new ScriptObject(this);
            // The language segment is the lowercased three-letter Windows language name, for
            // example "ENU" becomes "enu" for US English.
            browser.Navigate(string.Format("https://www.vendor.example/{0}/products/ai-phototagger/b2bAIform.php",CultureInfo.CurrentUICulture.ThreeLetterWindowsLanguageName.ToLowerInvariant()));
            
        }

      
    }
}
