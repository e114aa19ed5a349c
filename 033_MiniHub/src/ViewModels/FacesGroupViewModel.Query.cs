namespace MiniHub.ViewModels
{
    using System.Linq;
    using Ellemex.Framework.MediaLibrary;
    using Elnolin.Sdk.ViewModels;

    public partial class FacesGroupViewModel
    {
        /// <summary>
        /// The names that make up the group's title: the named persons of the face group (the
        /// place groups override it with their places' names). Runs on the library's thread.
        /// </summary>
        protected virtual IQueryable<string> TitleQuery(MediaLibrary mediaLibrary)
        {
            return from mapping in mediaLibrary.Entities.FaceGroupPerson
                   from person in mediaLibrary.Entities.Person2
                   where mapping.FKGroup == this.GroupKey
                   where person.PKPerson == mapping.FKPerson
                   where person.PersonName != null && person.PersonName != ""
                   select person.PersonName;
        }

        /// <summary>
        /// The group's items, visible files only: the files of the places of a place group, or the
        /// files that show a person of a face group (as FaceItemViewModel, read at once). Runs on
        /// the library's thread.
        /// </summary>
        protected IQueryable<LibraryItemViewModel> MainQuery(MediaLibrary mediaLibrary)
        {
            var entities = mediaLibrary.Entities;
            var groupKey = this.GroupKey;
            var memberKeys = entities.FaceGroupPerson.Where(mapping => mapping.FKGroup == groupKey).Select(mapping => mapping.FKPerson);
            var fileKeys = this.AlbumType == AlbumType.ImagePlaceGroup || this.AlbumType == AlbumType.VideoPlaceGroup
                ? entities.PlaceFile.Where(placeFile => memberKeys.Contains(placeFile.FKPlace)).Select(placeFile => placeFile.FKFile)
                : entities.Face2.Where(face => memberKeys.Contains(face.FKPerson)).Select(face => face.FKFile);
            var visibleKeys = entities.File.Where(file => fileKeys.Contains(file.PKFile) && file.IsHidden != true).Select(file => file.PKFile);
            var items = TimelineBrowsingViewModelBase.BaseQuery(entities).Where(item => visibleKeys.Contains(item.FileKey));
            if (this.AlbumType != AlbumType.PersonGroup)
            {
                return items;
            }

            // A person's items can show the face: they are read here and handed on as face items.
            return items.ToList().Select(item => (LibraryItemViewModel)new FaceItemViewModel(item)).AsQueryable();
        }
    }
}
