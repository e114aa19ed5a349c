using System.Collections.Generic;
using System.Linq;
using Elnolin.Plugins.FaceRecognition.ViewModels;
using Elnolin.Sdk;

namespace Elnolin.Plugins.FaceRecognition.Helpers
{
    /// <summary>
    /// What the face info inspector asks of the face browsing view: the persons selected in it
    /// and their renaming.
    /// </summary>
    internal static class InspectorHelper
    {
        /// <summary>
        /// Whether persons (person groups) are selected in the face browsing view.
        /// </summary>
        public static bool IsFaceGroupView
        {
            get
            {
                var persons = SelectedPersons;
                return persons != null && persons.Any();
            }
        }

        public static IEnumerable<CollectionViewGroupWrapper> SelectedPersons
        {
            get { return FacesBrowsingView.SelectedPersons; }
        }

        public static bool RenamePersons(IEnumerable<CollectionViewGroupWrapper> persons, string name)
        {
            return FacesBrowsingView.RenamePersons(persons, name);
        }

        private static FacesBrowsingViewModel FacesBrowsingView
        {
            get { return CompositionHelper.Default.Container.GetExportedValue<FacesBrowsingViewModel>(); }
        }
    }
}
