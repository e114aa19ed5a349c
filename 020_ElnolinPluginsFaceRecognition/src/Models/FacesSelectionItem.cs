using System.Collections.Generic;
using System.Linq;
using Elnolin.Plugins.FaceRecognition.ViewModels;

namespace Elnolin.Plugins.FaceRecognition.Models
{
    /// <summary>
    /// A person offered in the face selection dialog, shown by its faces (the first stands for it).
    /// </summary>
    public class FacesSelectionItem
    {
        public FacesSelectionItem(IEnumerable<FaceItemViewModel> faces)
        {
            Faces = faces == null ? new List<FaceItemViewModel>() : faces.Where(face => face != null).ToList();
        }

        public IList<FaceItemViewModel> Faces { get; private set; }

        public FaceItemViewModel Face
        {
            get { return Faces.FirstOrDefault(); }
        }
    }
}
