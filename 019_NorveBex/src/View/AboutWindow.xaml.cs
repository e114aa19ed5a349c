/*
 * Shows an about window whose rich text box is filled from an embedded license.rtf resource when
 * the window loads. Hyperlinks in that text open through the shell. The navigation handler is
 * attached on load and detached on unload, so links respond only while the window is loaded.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;

namespace NorveBex.View
{
    /// <summary>
    /// AboutWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
            Loaded += AboutWindow_Loaded;
            Unloaded += AboutWindow_Unloaded;
            Title = "Ellemex USBxCOPY " + Product.Version.ToString();
        }

        private void AboutWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            // The removal matches the handler added on load even though this is a new delegate
            // instance, because delegates to the same static method compare equal.
            this.rtb.RemoveHandler(
                Hyperlink.RequestNavigateEvent,
                new RoutedEventHandler(HandleRequestNavigate));
        }
        private void AboutWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            // Single throws unless exactly one resource name contains license.rtf, so a missing or
            // duplicated resource fails the load.
            var resourceName = assembly.GetManifestResourceNames().Single(i => i.Contains("license.rtf"));
            var stream = assembly.GetManifestResourceStream(resourceName);

            var range = new TextRange(rtb.Document.ContentStart, rtb.Document.ContentEnd);
            range.Load(stream, DataFormats.Rtf);

            this.rtb.AddHandler(
                Hyperlink.RequestNavigateEvent,
                new RoutedEventHandler(HandleRequestNavigate));
        }

        static void HandleRequestNavigate(object sender, RoutedEventArgs args)
        {
            var requestArgs = args as System.Windows.Navigation.RequestNavigateEventArgs;

            if (requestArgs != null)
                try
                {
                    // Any failure to launch the link is swallowed, and the click then does
                    // nothing.
                    System.Diagnostics.Process.Start(requestArgs.Uri.ToString());
                }
                catch { }
        }
    }
}
