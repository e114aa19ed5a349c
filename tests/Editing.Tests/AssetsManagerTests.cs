using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using SelleVan.AssetsManager;
using Xunit;

namespace Editing.Tests
{
    /// <summary>
    /// The asset manager's rules for library assets: which media types count as media files, and
    /// how effect packs are read from their configuration files.
    /// </summary>
    public class AssetsManagerTests
    {
        private static readonly Assembly Editing = typeof(AssetHelper).Assembly;

        [Fact]
        public void AudioAndMusicFilesAreMediaAssets()
        {
            Assert.True(AssetHelper.IsMediaAsset(MediaTypes.Audio));
            Assert.True(AssetHelper.IsMediaAsset(MediaTypes.Music));
            Assert.True(AssetHelper.IsMediaAsset(MediaTypes.Video));
            Assert.False(AssetHelper.IsMediaAsset(MediaTypes.VideoEffect));
        }
    
        [Fact]
        public void ALoadedEffectGroupKeepsTheLocalizationDictionary()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string configFile = Path.Combine(folder, "EffectMetadata01.xml");
                File.WriteAllText(configFile, "<Group textid=\"IDS_PACK\"><Effect name=\"Fade\" /></Group>");
                Type loaderType = Editing.GetType("SelleVan.AssetsManager.AssetsLoader.SpecialEffectsLoader");
                object loader = Activator.CreateInstance(loaderType);
                PropertyInfo dictionary = loaderType.GetProperty("LocalizationDictionary", BindingFlags.Instance | BindingFlags.NonPublic);
                var texts = new Dictionary<string, string> { { "IDS_PACK", "Pack" } };
                dictionary.SetValue(loader, texts);

                Assert.True((bool)loaderType.GetMethod("LoadSpecialEffectsFromConfigFile").Invoke(loader, new object[] { configFile }));
                Assert.Same(texts, dictionary.GetValue(loader));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
