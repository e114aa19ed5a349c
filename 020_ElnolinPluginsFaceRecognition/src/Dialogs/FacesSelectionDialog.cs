using System.Collections.ObjectModel;
using Elnolin.Plugins.FaceRecognition.Models;
using Elnolin.Plugins.FaceRecognition.ViewModels;

namespace Elnolin.Plugins.FaceRecognition.Dialogs
{
    /// <summary>
    /// The persons the user picks one from (the data of FacesSelectionDialogView): SelectedFace is
    /// the face of the person picked.
    /// </summary>
    public class FacesSelectionDialog
    {
        public FacesSelectionDialog()
        {
            FaceCollection = new ObservableCollection<FacesSelectionItem>();
        }

        public ObservableCollection<FacesSelectionItem> FaceCollection { get; private set; }

        public FacesSelectionItem SelectedItem { get; set; }

        public FaceItemViewModel SelectedFace
        {
            get { return SelectedItem == null ? null : SelectedItem.Face; }
        }
    }
}
