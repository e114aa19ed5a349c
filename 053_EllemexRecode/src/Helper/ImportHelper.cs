using System;
using System.Linq;
using Ellemex.Recode.CommonContracts;
using Microsoft.Win32;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// Asks for media files and imports them through the home view model.
    /// </summary>
    public static class ImportHelper
    {
        public static void ImportVideo(AddingStrategy addingStrategy)
        {
            Import(MediaSourceType.VIDEO, ImportPathScanner.SupportedVideoExtensions, addingStrategy);
        }

        public static void ImportAudio(AddingStrategy addingStrategy)
        {
            Import(MediaSourceType.AudioFile, ImportPathScanner.SupportedAudioExtensions, addingStrategy);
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
                Locator.Instance.HomeVM.ImportMedia(mediaType, dialog.FileNames, addingStrategy);
            }
        }
    }
}
