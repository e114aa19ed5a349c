using System.Collections.Generic;
using System.Linq;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    public partial class FacesBrowsingViewModel
    {
        /// <summary>
        /// The key face of each person of the view, by person key.
        /// </summary>
        private Dictionary<long, long> PersonKeyFaceKey
        {
            get
            {
                return this.facePersonList
                    .GroupBy(person => person.PersonKey)
                    .ToDictionary(group => group.Key, group => group.First().PersonKeyFaceKey);
            }
        }

        /// <summary>
        /// The library the view reads its faces from.
        /// </summary>
        private Ellemex.Framework.MediaLibrary.LibraryAdapter MediaLibrariesField
        {
            get { return this.LibraryAdapter; }
        }

        /// <summary>
        /// Builds the person entries (named persons) again from the persons of the view.
        /// </summary>
        private void CreatePersonCategory()
        {
            this.ResetFacePersonCollection();
        }
    }
}
