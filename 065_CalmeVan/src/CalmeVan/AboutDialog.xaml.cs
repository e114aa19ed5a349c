//---------- STARTING OF SOURCE -------------------------------
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace CalmeVan
{
	/// <summary>
	/// Interaction logic for AboutDialog.xaml
	/// </summary>
	public partial class AboutDialog : Window
	{
		/// <summary>
		/// Builds the license text in code: a version line, then each line of eula.txt. Each part
		/// has its own try, so a failure in one still leaves the other's output in
		/// licenseTextBlock.
		/// </summary>
		public AboutDialog()
		{
			this.DataContext = this;
			InitializeComponent();

            String ver = "";
            try
            {
                // The version is the running executable's file version; any exception is traced
                // and the version line is left out.
                FileVersionInfo info = FileVersionInfo.GetVersionInfo(Process.GetCurrentProcess().MainModule.FileName);
                if (info != null)
                {
                    ver = CalmeVan.Resources.Strings.IDS_APPLICATION_TITLE + ": " + info.FileVersion + "\r\n" + "\r\n";
                    licenseTextBlock.Inlines.Add(ver);
                }
            }
            catch(Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }

            try
            {
                System.String appPath = Process.GetCurrentProcess().MainModule.FileName;
                // The executable's file name is cut off the end of its path and replaced by
                // "eula.txt". A missing file lands in the catch below and leaves only the version line.
                using(System.IO.FileStream fs = new System.IO.FileStream(appPath.Substring(0, appPath.Length - System.IO.Path.GetFileName(appPath).Length) + "eula.txt", System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    fs.Seek(0, System.IO.SeekOrigin.Begin);
                    System.IO.TextReader reader = new System.IO.StreamReader(fs, System.Text.Encoding.UTF8);
                    String text = null;

                    // ReadLine drops line terminators, hence the explicit LineBreak per line; an
                    // exception ends reading but keeps the inlines already added.
                    while((text = reader.ReadLine()) != null)
                    {
                        String trimText = text.Trim();

                        if(trimText.StartsWith("http://") || trimText.StartsWith("https://"))
                        {
                            // The trimmed URL is found in the raw line so that its leading
                            // whitespace stays as plain text: with two leading spaces pos is 2 and
                            // those spaces are added first. Trailing whitespace is dropped.
                            int pos = text.IndexOf(trimText);

                            if(pos > 0)
                            {
                                licenseTextBlock.Inlines.Add(text.Substring(0, pos));
                            }

                            Hyperlink hyperlink = new Hyperlink();
                            // A line that looks like a URL but does not parse makes the Uri
                            // constructor throw, which ends the loop through the catch.
                            hyperlink.NavigateUri = new Uri(trimText);
                            hyperlink.Inlines.Add(trimText);
                            hyperlink.Click += Hyperlink_Click;

                            licenseTextBlock.Inlines.Add(hyperlink);
                        }
                        else
                        {
                            licenseTextBlock.Inlines.Add(text);
                        }

                        licenseTextBlock.Inlines.Add(new LineBreak());
                    }
                }
            }
            catch(Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

		private void btnOk_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}
		private void Hyperlink_Click(object sender, RoutedEventArgs e)
		{
			Process.Start(new ProcessStartInfo((sender as Hyperlink).NavigateUri.AbsoluteUri));
		}

		private void TitleBar_MouseMove(object sender, MouseEventArgs e)
		{
            // DragMove is only valid while the left button is down; WPF throws otherwise, so the
            // state is checked first.
            if(e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
		}
	}
}
//---------- ENDING OF SOURCE ---------------------------------
