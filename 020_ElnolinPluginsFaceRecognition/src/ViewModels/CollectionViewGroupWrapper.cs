using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// A person group of the face stack (the faces of one person key) as a person: its first
    /// face is the key item (the stack puts the key face first), and the person is read from it
    /// each time, so a rename shows once it is reported.
    /// </summary>
    public class CollectionViewGroupWrapper : FacesPersonViewModel
    {
        public CollectionViewGroupWrapper(CollectionViewGroup group)
        {
            if (group == null)
            {
                throw new ArgumentNullException("group");
            }

            Group = group;
        }

        public CollectionViewGroup Group { get; private set; }

        public ReadOnlyObservableCollection<object> Items
        {
            get { return Group.Items; }
        }

        public FacePersonGroupingKind GroupingKind
        {
            get { return PersonKind; }
        }

        public override long PersonKey
        {
            get { return KeyItem.PersonKey; }
            set { base.PersonKey = value; }
        }

        public override string PersonName
        {
            get { return KeyItem.PersonName; }
            set { base.PersonName = value; }
        }

        public override long PersonKeyFaceKey
        {
            get { return KeyItem.PersonKeyFaceKey; }
            set { base.PersonKeyFaceKey = value; }
        }

        public override FaceItemViewModel KeyItem
        {
            get { return Group.Items.OfType<FaceItemViewModel>().FirstOrDefault() ?? FaceItemViewModel.Empty; }
        }
    }
}
