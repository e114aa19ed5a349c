using System.Collections.Generic;
using System.Linq;
using Ellemex.Framework.MediaLibrary;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// The face queries of the face views. A face is shown while its state is one of the states
    /// the views count as visible (unnamed, named, not yet matched, no match) or suggested for its
    /// person, which the person's detail confirms (the group view shows no suggested face); each face
    /// item carries its photo's file, folder and drive and its person.
    /// </summary>
    public partial class FacesBrowsingViewModelBase
    {
        private static readonly int[] VisibleFaceStates = { (int)FaceState.Unnamed, (int)FaceState.Named, (int)FaceState.NoFace, (int)FaceState.NoMatch, (int)FaceState.Suggested };

        /// <summary>
        /// The faces of the given keys (only those on files that are online when offline files
        /// are hidden).
        /// </summary>
        public static IQueryable<FaceItemViewModel> FacesQuery(Entities entities, bool hideOfflineFiles, IEnumerable<long> faceKeys)
        {
            var keys = faceKeys.ToList();
            return FaceItems(entities, entities.Face2.Where(face => keys.Contains(face.PKFace)), hideOfflineFiles);
        }

        /// <summary>
        /// The keys of the persons of a face group.
        /// </summary>
        public static IEnumerable<long> GetGroupPersons(Entities entities, long groupKey)
        {
            return entities.FaceGroupPerson2.Where(item => item.FKGroup == groupKey).Select(item => item.FKPerson).Distinct().ToList();
        }

        /// <summary>
        /// Every visible face (the face stack).
        /// </summary>
        private IQueryable<FaceItemViewModel> BaseQuery(Entities entities)
        {
            return FaceItems(entities, VisibleFaces(entities), HideOfflineFiles);
        }

        /// <summary>
        /// The visible faces of the given persons (the face detail view).
        /// </summary>
        private IQueryable<FaceItemViewModel> DetailFacesQuery(Entities entities, IEnumerable<long> personKeys)
        {
            var keys = personKeys.ToList();
            return FaceItems(entities, VisibleFaces(entities).Where(face => keys.Contains(face.FKPerson)), HideOfflineFiles);
        }

        /// <summary>
        /// The visible faces of the persons of a face group (the group view).
        /// </summary>
        private IQueryable<FaceItemViewModel> GroupFacesQuery(Entities entities, long groupKey)
        {
            var personKeys = GetGroupPersons(entities, groupKey).ToList();
            return FaceItems(entities, VisibleFaces(entities).Where(face => personKeys.Contains(face.FKPerson) && face.StateInternal != (int)FaceState.Suggested), HideOfflineFiles);
        }

        /// <summary>
        /// The visible faces of one person.
        /// </summary>
        private IQueryable<FaceItemViewModel> OnePersonQuery(Entities entities, Person2 person)
        {
            long personKey = person.PKPerson;
            return FaceItems(entities, VisibleFaces(entities).Where(face => face.FKPerson == personKey), HideOfflineFiles);
        }

        /// <summary>
        /// Clears the selection (after the selected persons were deleted).
        /// </summary>
        public void SetSelectedItems()
        {
            SetSelectedItems(EmptyItemsList);
        }

        private static IQueryable<Face2> VisibleFaces(Entities entities)
        {
            return entities.Face2.Where(face => VisibleFaceStates.Contains(face.StateInternal));
        }

        private static IQueryable<FaceItemViewModel> FaceItems(Entities entities, IQueryable<Face2> faces, bool hideOfflineFiles)
        {
            int online = (int)FileState.Online;
            return from face in faces
                   join file in entities.File on face.FKFile equals file.PKFile
                   join folder in entities.Folder on file.FKFolder equals folder.PKFolder
                   join drive in entities.Drive on folder.FKDrive equals drive.PKDrive
                   join person in entities.Person2 on face.FKPerson equals person.PKPerson into persons
                   from person in persons.DefaultIfEmpty()
                   where !hideOfflineFiles || (file.FileState == online && drive.IsConnected)
                   select new FaceItemViewModel
                   {
                       FaceKey = face.PKFace,
                       FaceGuid = face.Guid,
                       FaceLocation = face.Location,
                       FaceKind = (FaceState)face.StateInternal,
                       FaceKindAsNumber = face.StateInternal,
                       MatchedFaceKey = face.FKMatchingFace,
                       MatchingScore = face.MatchingScore,
                       PersonKey = face.FKPerson,
                       PersonName = person == null ? null : person.PersonName,
                       PersonKeyFaceKey = person == null ? -1 : person.FKKeyFace,
                       PersonKindAsNumber = person == null || person.PersonName == null || person.PersonName == string.Empty ? 1 : 0,
                       FileKey = file.PKFile,
                       RawFileName = file.FileName,
                       Extension = file.Extension,
                       RawFolderName = folder.FolderName,
                       RawDriveName = drive.DriveName,
                       MediaKindString = file.MediaKindString,
                       MimeType = file.MimeType,
                       EventName = file.EventName,
                       Title = file.Title,
                       ItemCreationTime = file.ItemCreationTime,
                       FileModificationTime = file.FileModificationTime,
                       FileSize = file.FileSize,
                       Width = file.Width,
                       Height = file.Height,
                       IsFileOffline = file.FileState != online || !drive.IsConnected,
                   };
        }
    }
}
