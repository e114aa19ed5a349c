using System;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Plugins.FaceRecognition.Helpers;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// The counts of the face group view: the faces, photos and videos of its persons, with
    /// offline files left out when they are hidden. Faces can also be counted by grade (the
    /// grade options); no option switches that on, so the counts take every face.
    /// </summary>
    public partial class FacesBrowsingViewModel
    {
        private readonly List<FaceRatingOption> faceRatingOptions = new List<FaceRatingOption>
        {
            new FaceRatingOption { Ratings = FaceOperations.RatingQute, OperateType = FilterOperateType.Equal },
            new FaceRatingOption { OperateType = FilterOperateType.Equal },
        };

        private FaceRatingOption FaceRatingOptionA
        {
            get { return faceRatingOptions[0]; }
        }

        private FaceRatingOption FaceRatingOptionC
        {
            get { return faceRatingOptions[1]; }
        }

        /// <summary>
        /// Whether faces are counted by grade.
        /// </summary>
        private bool ShowFaceByGrade
        {
            get { return false; }
        }

        /// <summary>
        /// The grade the counts by grade take (as the group count's grade selector works it out).
        /// </summary>
        private int GradeToShow
        {
            get
            {
                var option = faceRatingOptions.FirstOrDefault(item => item.Ratings == FaceOperations.RatingQute);
                return option != null && option.OperateType == FilterOperateType.Equal ? FaceRatingOptionA.ShowGrade : FaceRatingOptionA.ShowGrade - FaceRatingOptionC.ShowGrade;
            }
        }

        /// <summary>
        /// The given faces of the given persons whose photo is online; by grade, only their unnamed
        /// faces of the grade shown.
        /// </summary>
        private IQueryable<Face2> OnlineFacesQuery(Entities entities, IEnumerable<long> personKeys, IEnumerable<long> faceKeys, bool byGrade)
        {
            var persons = personKeys.ToList();
            var faces = faceKeys.ToList();
            int online = (int)FileState.Online;
            int unnamed = (int)FaceState.Unnamed;
            int grade = GradeToShow;
            return from face in entities.Face2
                   join file in entities.File on face.FKFile equals file.PKFile
                   join folder in entities.Folder on file.FKFolder equals folder.PKFolder
                   join drive in entities.Drive on folder.FKDrive equals drive.PKDrive
                   where persons.Contains(face.FKPerson) && faces.Contains(face.PKFace)
                         && file.FileState == online && drive.IsConnected
                         && (!byGrade || (face.StateInternal == unnamed && face.Grade == grade))
                   select face;
        }

        /// <summary>
        /// The photos the given faces of the given persons are on.
        /// </summary>
        private IEnumerable<FileRevision2> GetPhotoListIsLoadAll(Entities entities, IEnumerable<long> personKeys, IEnumerable<long> faceKeys)
        {
            return FilesOfFaces(entities, personKeys, faceKeys, MediaKind.Image);
        }

        /// <summary>
        /// The videos the given faces of the given persons are in.
        /// </summary>
        private IEnumerable<FileRevision2> GetVideoList(Entities entities, IEnumerable<long> personKeys, IEnumerable<long> faceKeys)
        {
            return FilesOfFaces(entities, personKeys, faceKeys, MediaKind.Video);
        }

        /// <summary>
        /// The number of unnamed faces of each person.
        /// </summary>
        private Dictionary<long, int> RescanGroupPersonUnNamedFaceCount(Entities entities, IEnumerable<long> personKeys)
        {
            return CountFaces(entities, personKeys, false);
        }

        /// <summary>
        /// The number of unnamed faces of the grade shown, of each person.
        /// </summary>
        private Dictionary<long, int> RescanGroupPersonGradeFaceCount(Entities entities, IEnumerable<long> personKeys)
        {
            return CountFaces(entities, personKeys, true);
        }

        /// <summary>
        /// The keys of the named faces of each person.
        /// </summary>
        private Dictionary<long, IEnumerable<long>> RescanGroupPersonNameFaceKeys(Entities entities, IEnumerable<long> personKeys)
        {
            var persons = personKeys.ToList();
            int named = (int)FaceState.Named;
            return entities.Face2
                .Where(face => persons.Contains(face.FKPerson) && face.StateInternal == named)
                .Select(face => new { face.FKPerson, face.PKFace })
                .ToList()
                .GroupBy(face => face.FKPerson)
                .ToDictionary(group => group.Key, group => (IEnumerable<long>)group.Select(face => face.PKFace).ToList());
        }

        private Dictionary<long, int> CountFaces(Entities entities, IEnumerable<long> personKeys, bool byGrade)
        {
            var persons = personKeys.ToList();
            int unnamed = (int)FaceState.Unnamed;
            int grade = GradeToShow;
            return entities.Face2
                .Where(face => persons.Contains(face.FKPerson) && face.StateInternal == unnamed && (!byGrade || face.Grade == grade))
                .GroupBy(face => face.FKPerson)
                .Select(group => new { PersonKey = group.Key, Count = group.Count() })
                .ToList()
                .ToDictionary(item => item.PersonKey, item => item.Count);
        }

        private static IEnumerable<FileRevision2> FilesOfFaces(Entities entities, IEnumerable<long> personKeys, IEnumerable<long> faceKeys, MediaKind kind)
        {
            var persons = personKeys.ToList();
            var faces = faceKeys.ToList();
            var kindNames = Enum.GetNames(typeof(MediaKind)).Where(name => (MediaKind)Enum.Parse(typeof(MediaKind), name) == kind).ToList();
            return (from face in entities.Face2
                    join file in entities.File on face.FKFile equals file.PKFile
                    where persons.Contains(face.FKPerson) && faces.Contains(face.PKFace) && kindNames.Contains(file.MediaKindString)
                    select file)
                .Distinct()
                .ToList()
                .Select(file => new FileRevision2(file))
                .ToList();
        }
    }
}
