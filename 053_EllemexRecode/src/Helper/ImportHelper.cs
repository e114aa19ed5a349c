using System;
using System.IO;
using System.Linq;
using Ellemex.Recode.CommonContracts;
using Microsoft.Win32;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// Asks for media files and imports them through the home view model, under the kinds that its
    /// import hands on (HomeVM.OnImportScanFinished): AVMMediaFile to the video file list, MediaFile
    /// to the audio file list.
    /// </summary>
    public static class ImportHelper
    {
        public static void ImportVideo(AddingStrategy addingStrategy)
        {
            Import(MediaSourceType.AVMMediaFile, ImportPathScanner.SupportedVideoExtensions, addingStrategy);
        }

        public static void ImportAudio(AddingStrategy addingStrategy)
        {
            Import(MediaSourceType.MediaFile, ImportPathScanner.SupportedAudioExtensions, addingStrategy);
        }

        private static void Import(MediaSourceType mediaType, string[] extensions, AddingStrategy addingStrategy)
        {
            var patterns = string.Join(";", extensions.Select(e => "*" + e));
            var dialog = new OpenFileDialog
            {
                Multiselect = true,
                Filter = patterns + "|" + patterns
            };
            if (dialog.ShowDialog() == true && dialog.FileNames.Length > 0)
            {
                // Only files of a supported kind are handed on; with none, Home's message for no media.
                var files = dialog.FileNames.Where(f => extensions.Contains(Path.GetExtension(f), StringComparer.OrdinalIgnoreCase)).ToArray();
                if (files.Length == 0)
                {
                    RecodeMessageBox.ShowLocalized("idsDlgMessageNoMediaFilesOrDVDFound", "idsDlgCaptionError");
                    return;
                }
                Locator.Instance.HomeVM.ImportMedia(mediaType, files, addingStrategy);
            }
        }
    }
}
