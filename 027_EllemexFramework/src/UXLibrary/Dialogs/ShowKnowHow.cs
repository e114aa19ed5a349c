/*
 * Shows a modal message box with the given title, owner and wrapped message, an Ok button, and an
 * extra button whose label comes from buttonName. Clicking that button starts the KnowHow protocol
 * URI through the shell. A launch failure is logged with the product id instead of thrown, and the
 * dialog closes either way.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Ellemex.Framework.Toolkit;
using Ellemex.Framework.UXLibrary.Controls;

namespace Ellemex.Framework.UXLibrary.Dialogs
{
    /// <summary>
    /// Tells that the help (KnowHow) is not available, with a button that opens it.
    /// </summary>
    public static class ShowKnowHow
    {
        private const string KnowHowProtocol = "neroknowhow://";

        public static void Show(TextSource buttonName, TextSource message, string title, string productId, Window owner)
        {
            var dialog = new MessageBoxDlg(UseButtons.Ok, PredefinedButtonId.Ok) { Title = title, Owner = owner };
            var text = new TextBlock { TextWrapping = TextWrapping.Wrap };
            text.Inlines.AddRange(message.GetInlines());
            dialog.ContentContainer.Children.Add(text);

            var buttonText = new TextBlock();
            buttonText.Inlines.AddRange(buttonName.GetInlines());
            var openButton = new Button { Content = buttonText };
            openButton.Click += (sender, e) =>
            {
                try
                {
                    // Only Win32Exception is caught, which Process.Start raises when no handler is
                    // registered for the protocol.
                    Process.Start(KnowHowProtocol);
                }
                catch (System.ComponentModel.Win32Exception ex)
                {
                    Logger.Warn("Launching KnowHow for " + productId + " failed", ex);
                }
                dialog.Close();
            };
            dialog.Buttons.Add(openButton);
            // Blocks until the dialog closes.
            dialog.ShowDialog();
        }
    }
}
