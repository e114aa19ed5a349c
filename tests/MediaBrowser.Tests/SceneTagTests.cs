/*
 * Tests the browser's scene-tag views against a library opened on the test's thread. One test
 * fills a new temporary library with photos, a video and tagged links, then reads the scene-tag
 * tab's groups through a subclass that exposes its protected ReadGroups. Two tests check that
 * place and scene-tag groups subscribe to the local adapter's DeviceChanged event only while a
 * handler is attached to their PropertyChanged. Each test installs an adapter built without its
 * constructor as the local library and sets it back to null in a finally block, so later tests do
 * not see it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts;
using Ellemex.MediaLibrary;
using MiniHub.ViewModels;
using Xunit;

namespace MediaBrowser.Tests
{
    using File = Ellemex.Framework.MediaLibrary.File;
    using MediaLibrary = Ellemex.Framework.MediaLibrary.MediaLibrary;

    public class SceneTagTests
    {
        /// <summary>
        /// The scene-tag tab's view model reads its groups as it does on the library's thread,
        /// from a library opened on the test's thread (the adapter's database thread does not run
        /// under Mono; the groups' local library is an adapter made without its constructor).
        /// </summary>
        [Fact]
        public void TheSceneTagTab_ListsThePhotosOfEachSceneTag()
        {
            var folder = Path.Combine(Path.GetTempPath(), "mbtest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The groups ask MediaLibraries for the local library, so one must be registered
            // before any group is made.
            MediaLibraries.SetLocalLibrary(() => (LibraryAdapter)FormatterServices.GetUninitializedObject(typeof(Elnolin.Sdk.MediaLibraryAdapter)));
            try
            {
                using (var library = new MediaLibrary(folder, "MediaBrowserTest", false, LibraryFeatures.None, SmmComponents.SimpleIpc, null, null, null, null, null, null, true, false))
                {
                    var drive = Drive.CreateDrive(0, "C:", true, false);
                    library.Entities.AddToDrive(drive);
                    library.Save(false);
                    var photos = Folder.CreateFolder(0, drive.PKDrive, "\\Photos", 0);
                    library.Entities.AddToFolder(photos);
                    library.Save(false);
                    // Created dates order the photos: newer is from 2021 and older from 2020; the
                    // clip is the only video.
                    var older = AddFile(library, photos, "older", MediaLibrary.MediaKindPictureString, new DateTime(2020, 1, 1));
                    var newer = AddFile(library, photos, "newer", MediaLibrary.MediaKindPictureString, new DateTime(2021, 1, 1));
                    var clip = AddFile(library, photos, "clip", MediaLibrary.MediaKindVideoString, new DateTime(2022, 1, 1));
                    // Expected groups: city holds only the video and drops out; sea keeps newer
                    // then older without the clip; beach holds newer.
                    Tag(library, "sea", newer, clip, older);
                    Tag(library, "city", clip);
                    Tag(library, "beach", newer);

                    var groups = new SceneTags().Read(library.Entities);

                    // Photos only, the tags in name order, each tag's photos newest first.
                    Assert.Equal(new[] { "beach", "sea" }, groups.Select(group => group.Name));
                    Assert.Equal(new[] { newer.PKFile }, groups[0].Items.Select(item => item.FileKey));
                    Assert.Equal(new[] { newer.PKFile, older.PKFile }, groups[1].Items.Select(item => item.FileKey));
                }
            }
            finally
            {
                MediaLibraries.SetLocalLibrary(null);
                // The library is disposed by the using block before the folder is deleted.
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// A place group joins the library's device event only while something is bound to it, so
        /// the groups of a rebuilt places view are not kept alive by the library.
        /// </summary>
        [Fact]
        public void APlaceGroup_FollowsDeviceChangesOnlyWhileBound()
        {
            MediaLibraries.SetLocalLibrary(() => (LibraryAdapter)FormatterServices.GetUninitializedObject(typeof(Elnolin.Sdk.MediaLibraryAdapter)));
            try
            {
                // The assertions read the event field of this adapter, so they hold only if the
                // groups subscribe to the instance LocalLibrary returns.
                var library = MediaLibraries.LocalLibrary;
                var group = new PlaceGroupItemViewModel();
                // Building a group alone must leave the event without handlers.
                Assert.Null(DeviceChanged(library));

                var raised = new List<string>();
                PropertyChangedEventHandler binding = (sender, e) => raised.Add(e.PropertyName);
                group.PropertyChanged += binding;
                // Raising the event by hand stands for a device change; the group answers by
                // reporting IsFileOffline as changed.
                DeviceChanged(library).Invoke(library, null);
                Assert.Equal(new[] { "IsFileOffline" }, raised);

                group.PropertyChanged -= binding;
                // Removing the last binding must also remove the group's handler from the adapter.
                Assert.Null(DeviceChanged(library));
            }
            finally
            {
                MediaLibraries.SetLocalLibrary(null);
            }
        }

        /// <summary>
        /// A scene tag group, like a place group, joins the library's device event only while
        /// something is bound to it, so the groups of a regrouping are not kept alive by the library.
        /// </summary>
        [Fact]
        public void ASceneTagGroup_FollowsDeviceChangesOnlyWhileBound()
        {
            MediaLibraries.SetLocalLibrary(() => (LibraryAdapter)FormatterServices.GetUninitializedObject(typeof(Elnolin.Sdk.MediaLibraryAdapter)));
            try
            {
                var library = MediaLibraries.LocalLibrary;
                var group = new SceneTagGroupItemViewModel();
                Assert.Null(DeviceChanged(library));

                var raised = new List<string>();
                PropertyChangedEventHandler binding = (sender, e) => raised.Add(e.PropertyName);
                group.PropertyChanged += binding;
                DeviceChanged(library).Invoke(library, null);
                Assert.Equal(new[] { "IsFileOffline" }, raised);

                group.PropertyChanged -= binding;
                Assert.Null(DeviceChanged(library));
            }
            finally
            {
                MediaLibraries.SetLocalLibrary(null);
            }
        }

        /// <summary>
        /// A field-like event keeps its delegate in a non-public field of the same name; null means
        /// nothing is subscribed.
        /// </summary>
        private static EventHandler<MediaLibraryDeviceChangedEventArgs> DeviceChanged(LibraryAdapter library)
        {
            return (EventHandler<MediaLibraryDeviceChangedEventArgs>)typeof(LibraryAdapter)
                .GetField("DeviceChanged", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(library);
        }

        private static File AddFile(MediaLibrary library, Folder folder, string name, string mediaKind, DateTime created)
        {
            // Every date is set to the same value, and the extension is always .jpg, so only
            // mediaKind tells photo from video.
            var file = File.CreateFile(0, folder.PKFolder, name, ".jpg", 10, created, created, mediaKind, null, null, created);
            library.Entities.AddToFile(file);
            library.Save(true);
            return file;
        }

        private static void Tag(MediaLibrary library, string name, params File[] files)
        {
            var sceneTag = SceneTag.CreateSceneTag(0);
            sceneTag.Name = name;
            library.Entities.AddToSceneTag(sceneTag);
            // The tag is saved before its links so that PKSceneTag holds the key they refer to.
            library.Save(true);
            foreach (var file in files)
            {
                library.Entities.AddToSceneTagFile(SceneTagFile.CreateSceneTagFile(0, sceneTag.PKSceneTag, file.PKFile));
            }

            library.Save(true);
        }

        /// <summary>
        /// A subclass gives the test access to the protected ReadGroups without building the full
        /// tab.
        /// </summary>
        private sealed class SceneTags : ImageSceneTagBrowsingViewModel
        {
            public List<SceneTagGroupItemViewModel> Read(Entities entities)
            {
                return ReadGroups(entities);
            }
        }
    }
}
