/*
 * Shows the release notes stored as an embedded resource, rendering them as Markdown in the viewer
 * once the window has loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace NorveBex.View
{
	/// <summary>
	/// Interaction logic for ReleaseNoteWindow.xaml
	/// </summary>
	public partial class ReleaseNoteWindow : Window
	{
		public ReleaseNoteWindow()
		{
			this.InitializeComponent();

            this.Loaded += ReleaseNoteWindow_Loaded;
		}

        private void ReleaseNoteWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            // Single throws unless exactly one resource name contains this text.
            string resourceName = assembly.GetManifestResourceNames().Single(i => i.Contains("Release notes.txt"));
            
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            using (MemoryStream ms = new MemoryStream())
            {
                stream.CopyTo(ms);

                // The whole resource is copied into memory and then decoded as UTF-8 before being
                // handed to the Markdown viewer.
                string txt = System.Text.Encoding.UTF8.GetString(ms.ToArray());
                
                this.viewer.Markdown = txt;
            }

        }
    }
}
