/*
 * Edits three settings: whether small files are ignored, the small-file size limit and the
 * sensitivity. The constructor copies them from Settings.Default into plain properties and binds
 * the window to itself. The size text box is filtered on every edit, and the up/down buttons step
 * the size. OK writes the values back only if one of them changed. The changeSize flag stops the
 * filter from running while the code itself rewrites the text box.
 */
using BraveRex.Properties;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using BraveRex.helper;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using System.Globalization;

namespace BraveRex.Controls
{
    /// <summary>
    /// Interaction logic for OptionDialog.xaml
    /// </summary>
    public partial class OptionDialog : Window
    {
        public OptionDialog()
        {
            // These values are assigned before InitializeComponent, so the bindings created there
            // read them.
            this.DataContext = this;
            this.IgnoreSmallFileSize = Settings.Default.IgnoreSmallFileSize;
            this.IgnoreSmallFile = Settings.Default.IgnoreSmallFile;
            this.Sensitivity = Settings.Default.Sensitivity;
            // This is set to true every time rather than loaded from settings, and Ok_Click never
            // saves it.
            this.EnableBetaVersion = true;
            InitializeComponent();
            ignoreSize.Text = IgnoreSmallFileSize.ToString();
            // The handler is attached after the initial text is set, so filling the box at startup
            // does not pass through the filter.
            ignoreSize.TextChanged += IgnoreSize_TextChanged;
        }
        /// <summary>
        /// Set to true around each programmatic write to ignoreSize.Text, so IgnoreSize_TextChanged
        /// returns at once instead of re-checking text the code wrote itself.
        /// </summary>
        private bool changeSize = false;
        private void IgnoreSize_TextChanged(object sender, TextChangedEventArgs e)
        {
            if(this.changeSize)
            {
                return;
            }
            TextChange change = e.Changes.FirstOrDefault();
            if(change!=null)
            {
                bool verify = true;
                // Only the inserted characters are checked, and only for the first change. A
                // deletion has an AddedLength of 0, so it skips this loop and goes straight to the
                // whole-text parse.
                for (int i = change.Offset; i < change.Offset+ change.AddedLength; i++)
                {
                    if(ignoreSize.Text[i]<'0' || ignoreSize.Text[i] > '9')
                    {
                        verify = false;
                        break;
                    }
                }
                if(verify)
                {
                    int size = 0;
                    // The whole text must parse to a value from 0 to 1023. For example, typing "5"
                    // after "102" gives "1025", which is rejected. Clearing the box fails
                    // TryParse, so the box stays empty while IgnoreSmallFileSize keeps its last
                    // value.
                    if(!int.TryParse(ignoreSize.Text,out size) || size>1023 || size<0)
                    {
                        verify = false;
                    }
                    else
                    {
                        IgnoreSmallFileSize = size;
                    }
                }
                if(!verify)
                {
                    e.Handled = true;
                    this.changeSize = true;
                    // This removes only the rejected insertion and leaves the rest of the text in
                    // place; e.Handled alone would not change the text.
                    ignoreSize.Text = ignoreSize.Text.Remove(change.Offset, change.AddedLength);
                    this.changeSize = false;
                }
            }
        }
        #region DP
        public bool IgnoreSmallFile { get; set; }
        public int IgnoreSmallFileSize { get; set; }
        public int Sensitivity { get; set; }
        public int Theme { get; set; }
        public bool EnableBetaVersion { get; set; }
        #endregion

        public bool CanOpenExternalLink
        {
            get
            {
                return (Application.Current.MainWindow as MainWindow).CanOpenExternalLink;
            }
        }

        private void Up_Click(object sender, RoutedEventArgs e)
        {
            if (IgnoreSmallFileSize<1023)
            {
                this.changeSize = true;
                ignoreSize.Text = (++IgnoreSmallFileSize).ToString();
                this.changeSize = false;
            }
        }

        private void Down_Click(object sender, RoutedEventArgs e)
        {
            // The down button stops at 1, although typing can set 0; the up button stops at 1023,
            // the same maximum the filter allows.
            if (IgnoreSmallFileSize > 1)
            {
                this.changeSize = true;
                ignoreSize.Text = (--IgnoreSmallFileSize).ToString();
                this.changeSize = false;
            }
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // Settings are saved only when at least one of the three values differs from the
            // stored one.
            if (Settings.Default.IgnoreSmallFile != IgnoreSmallFile ||
                Settings.Default.IgnoreSmallFileSize != IgnoreSmallFileSize ||
                Settings.Default.Sensitivity != Sensitivity)
            {
                Settings.Default.IgnoreSmallFile = IgnoreSmallFile;
                Settings.Default.IgnoreSmallFileSize = IgnoreSmallFileSize;
                Settings.Default.Sensitivity = Sensitivity;
                Settings.Default.Save();
            }
            this.Close();
        }

        private void Beta_Click(object sender, RoutedEventArgs e)
        {
            string url = "https://knowhow.vendor.example/?p=20650";
            // A German UI culture opens a German-language page instead of the default page.
            if(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de")
            {
                url = "https://knowhow.vendor.example/?p=20655&lang=de";
            }
            System.Diagnostics.ProcessStartInfo processStartInfo = new System.Diagnostics.ProcessStartInfo(url);
            System.Diagnostics.Process.Start(processStartInfo);
        }
    }
}
