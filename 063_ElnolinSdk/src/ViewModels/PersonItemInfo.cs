using System.Windows.Media;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// A named person offered when a face is named: the name and the person's face thumbnail.
    /// </summary>
    public class PersonItemInfo
    {
        public string PersonName { get; set; }

        public ImageSource Thumbnail { get; set; }

        public override string ToString()
        {
            return PersonName;
        }
    }
}
