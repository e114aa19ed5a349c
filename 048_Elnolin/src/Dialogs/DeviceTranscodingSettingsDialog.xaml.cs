/*
 * Keeps the audio-normalization checkbox consistent with the music transcoding choice. The
 * DeviceSettingsViewModel is fetched from the composition container, not taken from the
 * DataContext. When its settings say music is not transcoded, normalization is turned off in the
 * settings, and the checkbox is unchecked and disabled. Any other choice only re-enables the
 * checkbox, leaving its checked state as it was.
 */
using System.Windows;
using System.Windows.Controls;
using Ellemex.Framework.UXLibrary.Controls;
using Elnolin.Sdk;
using Elnolin.ViewModels;


namespace Elnolin.Dialogs
{
    /// <summary>
    /// Interaction logic for DeviceTranscodingSettingsDialog.xaml
    /// </summary>
    public partial class DeviceTranscodingSettingsDialog : ToolWindow
    {
        public DeviceTranscodingSettingsDialog()
        {
            InitializeComponent();
        }

        private void AudioComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var deviceSettingsviewModel = CompositionHelper.Default.Container.GetExportedValue<DeviceSettingsViewModel>();
            if (deviceSettingsviewModel != null)
            {
                if (deviceSettingsviewModel.DeviceSettings != null)
                {
                   
                    if (deviceSettingsviewModel.DeviceSettings.TranscodingSetting.MusicTranscoding == Sdk.Enums.TranscodingConditions.DontTranscode)
                    {
                        // Clearing both the setting and the checkbox keeps the model and the UI in
                        // agreement while the control is disabled.
                        deviceSettingsviewModel.DeviceSettings.TranscodingSetting.IsNormalizeAudioFiles = false;
                        normalizeCheckbox.IsChecked = false;
                        normalizeCheckbox.IsEnabled = false;
                    }
                    else
                    {
                        normalizeCheckbox.IsEnabled = true;
                    }
                }
            }
        }

    }
}
