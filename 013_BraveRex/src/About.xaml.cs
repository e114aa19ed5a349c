/*
 * Shows the About window with the application's file version at the top, followed by the text of
 * eula.txt from the executable's folder. The version and the EULA are loaded in two separate try
 * blocks. If either fails, it is traced and skipped, so the window still opens with whatever was
 * added. EULA lines that begin with the plain-HTTP scheme prefix become clickable hyperlinks that
 * open in the default handler, and every line ends with a LineBreak.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace BraveRex
{
    /// <summary>
    /// About.xaml의 상호 작용 논리
    /// </summary>
    public partial class About : Window
    {
        private string license = string.Empty;

        public string License
        {
            get { return license; }
        }

        public About()
        {
            // DataContext is set before InitializeComponent, so bindings created while loading the
            // XAML already resolve against this window.
            this.DataContext = this;
            InitializeComponent();

            string version = "";
            try
            {
                System.Diagnostics.FileVersionInfo versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
                if (versionInfo != null)
                {
                    // The version text ends with two CRLF pairs, leaving a blank line before the
                    // EULA text.
                    version = BraveRex.Resources.Strings.IDS_APPLICATION_TITLE + ": " + versionInfo.FileVersion + "\r\n\r\n";
                    licenseTextBlock.Inlines.Add(version);
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }

            try
            {
                string apptr = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
                // The folder is found by cutting the executable's file name off the end of the
                // executable path, keeping the trailing separator as the prefix used for eula.txt.
                string appPath = apptr.Substring(0, apptr.Length - Path.GetFileName(apptr).Length);
                using (FileStream stream = new FileStream(appPath + "eula.txt", System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    stream.Seek(0, System.IO.SeekOrigin.Begin);
                    TextReader reader = new StreamReader(stream, System.Text.Encoding.UTF8);
                    // ReadLine returns null at end of file, which is the only exit from this loop.
                    while (true)
                    {
                        string line = reader.ReadLine();
                        if (line is null)
                            break;
                        // The prefix test is case-sensitive, and any other line is added as plain
                        // text.
                        if (line.StartsWith("http://"))
                        {
                            Hyperlink link = new Hyperlink();
                            link.NavigateUri = new Uri(line);
                            link.Inlines.Add(line);
                            link.Click += Hyperlink_Click;
                            licenseTextBlock.Inlines.Add(link);
                        }
                        else
                        {
                            licenseTextBlock.Inlines.Add(line);
                        }
                        licenseTextBlock.Inlines.Add(new LineBreak());
                    }
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // NavigateUri comes from the EULA line itself, so the line is opened exactly as
            // written.
            Process.Start(new ProcessStartInfo((sender as Hyperlink).NavigateUri.AbsoluteUri));
        }
    }
}
