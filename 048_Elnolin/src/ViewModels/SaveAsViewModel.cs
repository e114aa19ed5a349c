/*
 * Publishes a slideshow to a video file after the user picks a file name, folder, format and
 * resolution. It refuses to start while another file export is running. The chosen settings are
 * stored for the next time, and the publish operation is started and logged to analytics. It also
 * warns before the main window closes during a running file export.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.Wpf.Extensions;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.Constants;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Dialogs;
using Elnolin.Helper;
using Elnolin.Helper.LiveGuide;
using Elnolin.Properties;
using Elnolin.Resources;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Attributes;
using System.ComponentModel.Composition;
using Ellemex.DeviceManagerLibrary;
using Elnolin.Sdk;
using System.Windows;
using System.Collections.Generic;
using System.Collections;
using Elnolin.Sdk.Helper;
using Ellemex.Framework.MediaLibrary.Extensions;
using Ellemex.Library.MessageDispatching;

namespace Elnolin.ViewModels
{
    [Export]
    [ExportViewModel("MainViewMode.SaveAs")]
    class SaveAsViewModel : PublishViewModel
    {
        private readonly Lazy<PublishStatusViewModel> lazyPublishStatusViewModel = CompositionHelper.Default.Container.GetExport<PublishStatusViewModel>();
        /// <summary>
        /// Returns false, and starts nothing, if a file export is already running, no slideshow is
        /// among the items, the dialog is not confirmed with OK, no view mode can be found or
        /// SetItems fails.
        /// </summary>
        internal bool TryPublishFile(IEnumerable newItems, string viewMode)
        {
            if (this.lazyPublishStatusViewModel.Value.IsExportToFile)
            {
                return false;
            }
            SlideshowViewModel firstItem = newItems.OfType<SlideshowViewModel>().FirstOrDefault();
            if (firstItem == null)
            {
                return false;
            }
            // The suggested file name is the trimmed slideshow name with invalid file-name
            // characters removed. For example, " Trip: 2/3 " becomes "Trip 23". If nothing is
            // left, the localized slideshow name is used.
            var validFileName = new string(firstItem.Name.Trim().Where(c => !Path.GetInvalidFileNameChars().Contains(c)).ToArray());
            if (validFileName.IsNullOrEmpty())
            {
                validFileName = Elnolin.Resources.Strings.IDS_SLIDESHOW;
            }
            // An empty saved folder falls back to the user's video folder.
            string outputFolder = Settings.Default.SlideShowPublishToFileOutputFolder.Trim();
            if(outputFolder.IsNullOrEmpty())
            {
                outputFolder = EnvironmentExtensions.GetVideoFolderPath();
            }
            PublishSlideshowToFileSettingsDialog publishSettingsDialog = new PublishSlideshowToFileSettingsDialog() { Owner = Application.Current.MainWindow };
            publishSettingsDialog.FileName = validFileName;
            publishSettingsDialog.OutputFolder = outputFolder;
            // When GetLimitation returns false, a saved AVC choice is replaced with MPEG2 and
            // saved before the dialog preselects it, so the dialog does not open on AVC.
            if (!LicenseHelper.GetLimitation(Ellemex.License.LicenseLimitationId.MediaHubMultiExportFormat) &&
                Settings.Default.SlideShowPublishToFileFormat == TranscoderTargetFormat.AVC)
            {
                Settings.Default.SlideShowPublishToFileFormat = TranscoderTargetFormat.MPEG2;
                Settings.Default.Save();
            }
            publishSettingsDialog.Formats.MoveCurrentToItemOrFirst(Settings.Default.SlideShowPublishToFileFormat);
            publishSettingsDialog.Resolutions.MoveCurrentToItemOrFirst(Settings.Default.SlideShowPublishToFileResolution);
            publishSettingsDialog.ShowDialog();
            if (publishSettingsDialog.Result != MessageBoxResult.OK)
            {
                return false;
            }

            string formatString = string.Empty;
            // If no format is selected, AVC is used. The same applies to resolution below, which
            // falls back to 720P.
            TranscoderTargetFormat format = publishSettingsDialog.Formats.CurrentItem == null ? TranscoderTargetFormat.AVC : (TranscoderTargetFormat)publishSettingsDialog.Formats.CurrentItem;
            // Formats not listed here leave formatString empty.
            if (TranscoderTargetFormat.AVC == format)
                formatString = "AVC/H.264";
            else if (TranscoderTargetFormat.AVI == format)
                formatString = "AVI";
            else if (TranscoderTargetFormat.MKV == format)
                formatString = "MKV";
            else if (TranscoderTargetFormat.MPEG2 == format)
                formatString = "MPEG2";
            else if (TranscoderTargetFormat.MPEG4 == format)
                formatString = "MPEG4";
            else if (TranscoderTargetFormat.WMV == format)
                formatString = "WMV";
            LiveGuideHelper.Instance.Select(3, 3, 27, 0, 2, 0, formatString, string.Empty);

            TranscoderParameter parameter = new TranscoderParameter()
            {
                Format = format,
                Resolution = publishSettingsDialog.Resolutions.CurrentItem == null
                ? TranscoderTargetResolution.Resolution720P
                : (TranscoderTargetResolution)publishSettingsDialog.Resolutions.CurrentItem,
                Target = publishSettingsDialog.Target
            };
            // Settings are written only when the folder, format or resolution actually changed.
            if (Settings.Default.SlideShowPublishToFileOutputFolder != publishSettingsDialog.OutputFolder
                || Settings.Default.SlideShowPublishToFileFormat != parameter.Format
                || Settings.Default.SlideShowPublishToFileResolution != parameter.Resolution)
            {
                Settings.Default.SlideShowPublishToFileOutputFolder = publishSettingsDialog.OutputFolder;
                Settings.Default.SlideShowPublishToFileFormat = parameter.Format;
                Settings.Default.SlideShowPublishToFileResolution = parameter.Resolution;
                Settings.Default.Save();
            }

            var finalNewItems = newItems;
            // An explicit viewMode takes priority; otherwise the mode is worked out from the
            // items, and a null result aborts.
            var viewModeFromContent = viewMode ?? GetViewModeFromContent(finalNewItems);
            if (viewModeFromContent == null)
                return false;
            this.PublishContentViewMode = viewModeFromContent;
            // Old items are cleared before the new ones are set.
            if (this.ItemsSource != null)
                this.ItemsSource.Clear();
            if (this.SetItems(finalNewItems))
            {
                var publishOperation = new PublishFileOperation(this) { TranscoderParameter = parameter };
                if (publishOperation != null)
                {
                    publishOperation.PublishCommand.Execute(null);

                    string eventLabel = null;
                    // Each known format gets its own analytics label. Any other format leaves the
                    // label null, and no event is sent.
                    switch (parameter.Format)
                    {
                        case TranscoderTargetFormat.AVC:
                            eventLabel = "Export slide show to AVC/H.264";
                            break;
                        case TranscoderTargetFormat.AVI:
                            eventLabel = "Export slide show to AVI";
                            break;
                        case TranscoderTargetFormat.MKV:
                            eventLabel = "Export slide show to MKV";
                            break;
                        case TranscoderTargetFormat.MPEG2:
                            eventLabel = "Export slide show to MPEG2";
                            break;
                        case TranscoderTargetFormat.MPEG4:
                            eventLabel = "Export slide show to MPEG4";
                            break;
                        case TranscoderTargetFormat.WMV:
                            eventLabel = "Export slide show to WMV";
                            break;
                        default:
                            break;
                    }
                    if (!string.IsNullOrEmpty(eventLabel))
                    {
                        GAnalyticsHelper.TrackEvent("Happend Screen", new string[] { "General", "Export", eventLabel });
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Cancels the close only when no earlier handler cancelled it, a file export is running
        /// and the user answers No. The warning's default button is No.
        /// </summary>
        protected override void MainWindowClosing(object sender, CancelEventArgs e)
        {
            if (e == null)
            {
                return;
            }
                if (!e.Cancel 
                    && this.lazyPublishStatusViewModel.Value.IsExportToFile 
                    && UXMessageBox.Show(Elnolin.Sdk.Resources.Strings.IDS_JOB_RUNNING_WARNING, Elnolin.Sdk.Resources.Strings.IDS_APP_TITLE, MessageBoxButton.YesNo, null, MessageBoxResult.No) == MessageBoxResult.No)
               {
                   e.Cancel = true;
               }
        }
    }
}
