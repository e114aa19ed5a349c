using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// A person of the face views with the faces shown for it. Its key item is the face whose
    /// image stands for the person: the person's key face, or its first face when the key face is
    /// not shown (offline files hidden) or unknown.
    /// </summary>
    public class FacesPersonViewModel : INotifyPropertyChanged
    {
        private readonly List<FaceItemViewModel> faces = new List<FaceItemViewModel>();
        private string personName;
        private bool isFilterPerson;
        private bool isEditingName;

        /// <summary>
        /// Raised when the user did something to a person (renamed it).
        /// </summary>
        public static event EventHandler<PersonActionEventArgs> PersonChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual long PersonKey { get; set; }

        public virtual string PersonName
        {
            get { return personName; }
            set
            {
                if (personName != value)
                {
                    personName = value;
                    ReportPropertyChanged("PersonName", "DisplayPersonName", "PersonKind");
                }
            }
        }

        /// <summary>
        /// The name the views show for the person.
        /// </summary>
        public string DisplayPersonName
        {
            get { return PersonName ?? string.Empty; }
        }

        public FacePersonGroupingKind PersonKind
        {
            get { return string.IsNullOrEmpty(PersonName) ? FacePersonGroupingKind.UnnamedPerson : FacePersonGroupingKind.NamedPerson; }
        }

        /// <summary>
        /// The key of the face whose image stands for the person (-1: none).
        /// </summary>
        public virtual long PersonKeyFaceKey { get; set; }

        /// <summary>
        /// Whether faces of files that are offline are left out of the key item.
        /// </summary>
        public bool HideOfflineFiles { get; set; }

        /// <summary>
        /// Whether the person's faces are the ones the detail view is filtered to.
        /// </summary>
        public bool IsFilterPerson
        {
            get { return isFilterPerson; }
            set
            {
                if (isFilterPerson != value)
                {
                    isFilterPerson = value;
                    ReportPropertyChanged("IsFilterPerson");
                }
            }
        }

        /// <summary>
        /// Whether the person's name is being edited in place.
        /// </summary>
        public bool IsEditingName
        {
            get { return isEditingName; }
            set
            {
                if (isEditingName != value)
                {
                    isEditingName = value;
                    ReportPropertyChanged("IsEditingName");
                }
            }
        }

        public virtual FaceItemViewModel KeyItem
        {
            get
            {
                var shownFaces = faces.Where(face => !HideOfflineFiles || !face.IsFileOffline).ToList();
                return shownFaces.FirstOrDefault(face => face.FaceKey == PersonKeyFaceKey) ?? shownFaces.FirstOrDefault();
            }
        }

        public void AddFace(FaceItemViewModel face)
        {
            if (face != null && !faces.Contains(face))
            {
                faces.Add(face);
            }
        }

        public void AddFaces(IEnumerable<FaceItemViewModel> newFaces)
        {
            if (newFaces == null)
            {
                return;
            }

            foreach (var face in newFaces)
            {
                AddFace(face);
            }
        }

        public void RemoveFace(FaceItemViewModel face)
        {
            faces.Remove(face);
        }

        /// <summary>
        /// Tells the views that the person's faces changed, so its key item is read again.
        /// </summary>
        public void ReportFaceChanged()
        {
            ReportPropertyChanged("KeyItem");
        }

        /// <summary>
        /// Sets the name without reporting a rename (the rename was done elsewhere).
        /// </summary>
        public void SetPersonName(string name)
        {
            PersonName = name;
        }

        /// <summary>
        /// Takes over the name stored for the person.
        /// </summary>
        public void UpdateName(string name)
        {
            SetPersonName(name);
        }

        /// <summary>
        /// A face of the person changed (e.g. it was moved to the person): it is kept among the
        /// person's faces and the key item is read again.
        /// </summary>
        public void UpdateFace(FaceItemViewModel face)
        {
            AddFace(face);
            ReportFaceChanged();
        }

        /// <summary>
        /// Renames the person as the user asked: the views are told through PersonChanged, which
        /// stores the new name.
        /// </summary>
        public void RenamePersonName(string name)
        {
            var oldName = PersonName;
            if (string.IsNullOrEmpty(name) || name == oldName)
            {
                return;
            }

            PersonName = name;
            PersonChanged?.Invoke(this, new PersonActionEventArgs(this, PersonAction.Renamed, oldName));
        }

        public void StartEditPersonName()
        {
            IsEditingName = true;
        }

        public void ReportPropertyChanged(params string[] propertyNames)
        {
            var handler = PropertyChanged;
            if (handler == null)
            {
                return;
            }

            foreach (var name in propertyNames)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
