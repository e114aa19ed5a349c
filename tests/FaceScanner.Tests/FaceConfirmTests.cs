using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Data;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts;
using Ellemex.MediaLibrary;
using Elnolin.Plugins.FaceRecognition.Helpers;
using Elnolin.Plugins.FaceRecognition.ViewModels;
using Xunit;

namespace FaceScanner.Tests
{
    using File = Ellemex.Framework.MediaLibrary.File;
    using MediaLibrary = Ellemex.Framework.MediaLibrary.MediaLibrary;

    public class FaceConfirmTests
    {
        /// <summary>
        /// A face that the recognition suggested for a named person (stored as FaceCandidate), read as
        /// the face views read it and selected in the person's face detail view: the view model's
        /// confirm command (its Confirm menu item) can execute on it, and FaceOperations.ConfirmFaces,
        /// run here itself on the face and its person, confirms it to its person in the library. The
        /// command's Execute is not run: it queues that work on the library's database thread, whose
        /// dispatcher calls (Dispatcher.BeginInvoke(Delegate, ...)) Mono lacks, so ConfirmFaces runs on
        /// the library opened on the test's thread; the view model is made without its constructor
        /// (which composes the hub's parts), in the detail view with the face selected.
        /// </summary>
        [Fact]
        public void TheConfirmCommandCanExecuteOnASuggestedFace_AndConfirmFacesConfirmsItToItsPerson()
        {
            var folder = Path.Combine(Path.GetTempPath(), "facetest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                using (var library = new MediaLibrary(folder, "FaceTest", false, LibraryFeatures.None, SmmComponents.SimpleIpc, null, null, null, null, null, null, true, false))
                {
                    var photo = AddPhoto(library);
                    var keyFace = Face2.CreateNewFace(library.Entities, photo.PKFile, Guid.NewGuid().ToString(), "10,10,20,20");
                    var suggested = Face2.CreateNewFace(library.Entities, photo.PKFile, Guid.NewGuid().ToString(), "50,10,20,20");
                    library.Save(true);
                    var person = Person2.CreateNewPerson(library.Entities, "Anna", keyFace.PKFace);
                    library.Save(true);
                    keyFace.FKPerson = person.PKPerson;
                    keyFace.State = FaceState.Face;
                    suggested.FKPerson = person.PKPerson;
                    suggested.FKMatchingFace = keyFace.PKFace;
                    suggested.State = FaceState.FaceCandidate;
                    library.Save(true);
                    var face = FacesBrowsingViewModelBase.FacesQuery(library.Entities, false, new[] { suggested.PKFace }).Single();

                    var viewModel = (FacesBrowsingViewModel)FormatterServices.GetUninitializedObject(typeof(FacesBrowsingViewModel));
                    SetField(viewModel, "faceItemViewModes", new CollectionViewSource { Source = new[] { FaceItemViewMode.FaceThumbnail } }.View);
                    SetField(viewModel, "selectedItems", new List<IUIMediaItem> { face });
                    Assert.True(viewModel.IsFaceDetailView);
                    Assert.True(viewModel.ConfirmFaceCommand.CanExecute(null));
                    FaceOperations.ConfirmFaces(library, new List<long> { face.FaceKey }, face.PersonKey);

                    var stored = Face2.GetFace(library.Entities, suggested.PKFace);
                    Assert.Equal(FaceState.Face, stored.State);
                    Assert.Equal(person.PKPerson, stored.FKPerson);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        private static File AddPhoto(MediaLibrary library)
        {
            var drive = Drive.CreateDrive(0, "C:", true, false);
            library.Entities.AddToDrive(drive);
            library.Save(false);
            var photos = Folder.CreateFolder(0, drive.PKDrive, "\\Photos", 0);
            library.Entities.AddToFolder(photos);
            library.Save(false);
            var now = DateTime.UtcNow;
            var file = File.CreateFile(0, photos.PKFolder, "anna", ".jpg", 10, now, now, MediaLibrary.MediaKindPictureString, null, null, now);
            library.Entities.AddToFile(file);
            library.Save(true);
            return file;
        }

        private static void SetField(FacesBrowsingViewModel viewModel, string name, object value)
        {
            typeof(FacesBrowsingViewModelBase).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(viewModel, value);
        }
    }
}
