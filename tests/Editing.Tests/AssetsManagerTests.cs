/*
 * Checks the editing assembly's asset rules, partly through its public helper and partly by
 * reflection on internal loaders: which media types count as media assets, whether an effect
 * loader keeps its localization dictionary, how a custom effect pack orders its effects, and
 * whether the media adding factory still serves a request queued after a cancel. Each file-based
 * test writes XML into a fresh temp folder and deletes it in finally. Reflection finds types and
 * members by their string names, so renaming them breaks these tests at run time, not at build
 * time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SelleVan.AssetsManager;
using Xunit;

namespace Editing.Tests
{
    /// <summary>
    /// The asset manager's rules for library assets: which media types count as media files, and
    /// how effect packs are read from their configuration files and custom effect packs.
    /// </summary>
    public class AssetsManagerTests
    {
        /// <summary>
        /// All reflection lookups below go through this assembly; a misspelled type name makes
        /// GetType return null, and the next call then throws.
        /// </summary>
        private static readonly Assembly Editing = typeof(AssetHelper).Assembly;

        [Fact]
        public void AudioAndMusicFilesAreMediaAssets()
        {
            Assert.True(AssetHelper.IsMediaAsset(MediaTypes.Audio));
            Assert.True(AssetHelper.IsMediaAsset(MediaTypes.Music));
            Assert.True(AssetHelper.IsMediaAsset(MediaTypes.Video));
            // VideoEffect is the non-media case, next to three media types that pass.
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
                // The group's textid is the key that the dictionary set below maps to a text.
                File.WriteAllText(configFile, "<Group textid=\"IDS_PACK\"><Effect name=\"Fade\" /></Group>");
                Type loaderType = Editing.GetType("SelleVan.AssetsManager.AssetsLoader.SpecialEffectsLoader");
                object loader = Activator.CreateInstance(loaderType);
                PropertyInfo dictionary = loaderType.GetProperty("LocalizationDictionary", BindingFlags.Instance | BindingFlags.NonPublic);
                var texts = new Dictionary<string, string> { { "IDS_PACK", "Pack" } };
                // The dictionary is set before the load so the test can check, with Assert.Same on
                // the reference, that loading keeps this instance rather than replacing it.
                dictionary.SetValue(loader, texts);

                Assert.True((bool)loaderType.GetMethod("LoadSpecialEffectsFromConfigFile").Invoke(loader, new object[] { configFile }));
                Assert.Same(texts, dictionary.GetValue(loader));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ACustomEffectPackFillsItsGroupInCategoryOrder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string pack = Path.Combine(folder, "MyEffects.xml");
                // MetaInfo lists the categories in order, and each effect's Category index counts
                // from 1 into that list: Sunset's index 1 gives Warm, Frost's index 2 gives Cool.
                // Frost comes first in the file, yet the expected result puts Sunset first, so
                // effects are ordered by category.
                File.WriteAllText(pack,
                    "<Group name=\"My Pack\">" +
                    "<MetaInfo><PackID>7</PackID><Category>Warm</Category><Category>Cool</Category></MetaInfo>" +
                    "<Effect name=\"Frost\" guid=\"{3AC5E986-6EFC-48ED-BE50-A87E3E326BF9}\" subid=\"2\"><Category index=\"2\" /></Effect>" +
                    "<Effect name=\"Sunset\" guid=\"{A0390C14-6413-473F-9450-4B90EF1C50F5}\" subid=\"1\"><Category index=\"1\" /></Effect>" +
                    "</Group>");
                Type creatorType = Editing.GetType("SelleVan.AssetsManager.CustomEffectCreator");
                object creator = Activator.CreateInstance(creatorType);
                creatorType.GetProperty("MediaType").SetValue(creator, MediaTypes.VideoEffect);
                creatorType.GetMethod("SetEnabled").Invoke(creator, new object[] { true });
                creatorType.GetMethod("SetMetadata").Invoke(creator, new object[] { "AbsolutePath", pack });
                // Calls run in this order: media type, enable, the pack's path as AbsolutePath
                // metadata, then Done, after which the groups are read.
                creatorType.GetMethod("Done").Invoke(creator, null);

                var groups = (Dictionary<string, IList<SpecialEffect>>)creatorType.GetProperty("SpecialEffectGroups").GetValue(creator);
                // Single throws unless the pack made exactly one group.
                IList<SpecialEffect> effects = groups.Values.Single();
                Assert.Equal(new[] { "Sunset/Warm/1", "Frost/Cool/2" }, effects.Select(e => e.Name + "/" + e.SubGroupName + "/" + e.SubId).ToArray());
                Assert.All(effects, e => Assert.Equal(MediaTypes.VideoEffect, e.MediaType));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ARequestQueuedAfterACancelInTheSameRunStillAddsItsFiles()
        {
            Type factoryType = Editing.GetType("SelleVan.AssetsManager.MediaAssetManager+MediaAssetFactory");
            object factory = Activator.CreateInstance(factoryType);
            // The factory's private lock object is fetched so the test can hold the same lock
            // below.
            object queueLock = factoryType.GetField("_gsLocker", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(factory);
            MethodInfo add = factoryType.GetMethod("AddMediaFilesAsync");
            // The path names no existing file, so the add ends with NotExist and no real video is
            // needed; both requests use it.
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".mp4");
            var first = new MediaFilesAddingUnit { FilesToAdd = new Dictionary<string, AddAVInfo> { { missing, new AddAVInfo() } } };
            var second = new MediaFilesAddingUnit { FilesToAdd = new Dictionary<string, AddAVInfo> { { missing, new AddAVInfo() } } };
            var reported = new System.Threading.ManualResetEvent(false);
            AssetAdderProgressChangedArgs result = null;
            // Only the second request reports. result is set before the event is signalled, so it
            // is filled in once WaitOne returns true.
            second.OnProgressChanged += (s, e) => { result = (AssetAdderProgressChangedArgs)e.UserState; reported.Set(); };

            // The worker's run is held at its queue until the first request is cancelled and the
            // second one is queued.
            lock (queueLock)
            {
                add.Invoke(factory, new object[] { first });
                factoryType.GetMethod("CancelAsync").Invoke(factory, null);
                add.Invoke(factory, new object[] { second });
            }

            // The ten-second bound makes a lost request fail the test instead of hanging it.
            Assert.True(reported.WaitOne(10000));
            Assert.Equal(missing, result.FileName);
            Assert.Equal(SelleVan.Assets.Interface.AssetAddErrCode.NotExist, result.ErrCode);
        }
    }
}
