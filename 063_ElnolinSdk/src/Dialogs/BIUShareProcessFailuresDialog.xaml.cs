/*
 * Shows a dialog about files that failed to process. The constructor builds a localized count
 * summary and a capped, line-separated list of file names before loading the XAML. The two buttons
 * then record in UploadAgain whether the caller should retry, and close the dialog.
 */
#pragma warning disable CA1823
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;

namespace Elnolin.Sdk.Dialogs
{
    using Ellemex.Framework.UXLibrary.Controls;
    using Resources = Elnolin.Sdk.Resources.Strings;

    public partial class BIUShareProcessFailuresDialog
    {
        public string Files { get; set; }

        public string Summary { get; set; }

        public string SkipButtonCaption { get; set; }

        public bool UploadAgain { get; set; }

        public BIUShareProcessFailuresDialog(IEnumerable<string> failedFiles)
        {
            var failesSb = new StringBuilder();
            if (failedFiles != null)
            {
                // Count() walks the whole sequence, so the summary reports the full number of
                // failures even though the list below stops after five names.
                Summary = string.Format(CultureInfo.CurrentCulture, Sdk.Resources.Strings.IDS_SEND_IT_EMPTY_PROCESS_FAILURES_DESCRIPTION1, failedFiles.Count());

                var index = 0;
                foreach (var filename in failedFiles)
                {
                    // Caps the list at five names. For seven files this writes five lines and then
                    // "...". Exactly five files produce no ellipsis, because the loop ends before
                    // a sixth pass.
                    if (index >= 5)
                    {
                        failesSb.Append("...\r\n");
                        break;
                    }

                    failesSb.Append(filename);
                    failesSb.Append("\r\n");
                    index++;
                }
            }
            else
            {
                Summary = string.Empty;
            }

            Files = failesSb.ToString();
            InitializeComponent();
        }

        private void skipButton_Click(object sender, RoutedEventArgs e)
        {
            // UploadAgain also stays false if the window is closed without using either button.
            UploadAgain = false;

            this.Close();
        }

        private void againButton_Click(object sender, RoutedEventArgs e)
        {
            UploadAgain = true;

            this.Close();
        }
    }
}
