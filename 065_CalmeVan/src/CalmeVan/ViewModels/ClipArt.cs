/*
 * Holds one clip art entry's display name, file path, thumbnail and category as bindable values.
 * Each setter assigns only when the value differs and then raises PropertyChanged with the
 * property's name. Bound views therefore refresh once per real change, and repeated equal
 * assignments stay silent.
 */
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows;

namespace CalmeVan.ViewModels
{
    public class ClipArt : INotifyPropertyChanged
    {
        public string Name
        {
            get { return name; }
            set { if(name != value) { name = value; ReportPropertyChanged("Name"); } }
        }
        public string AbsolutePath
        {
            get { return absolutePath; }
            set { if (absolutePath != value) { absolutePath = value; ReportPropertyChanged("AbsolutePath"); } }
        }
        private ImageSource thumbnail;
        public ImageSource Thumbnail
        {
            get { return thumbnail; }
            set { if (thumbnail != value) { thumbnail = value; ReportPropertyChanged("Thumbnail"); } }
        }
        public string Category
        {
            get { return category; }
            set { if (category != value) { category = value; ReportPropertyChanged("Category"); } }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; with no subscribers the call
        /// does nothing.
        /// </summary>
        private void ReportPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// These strings start empty rather than null, so Name, AbsolutePath and Category read as
        /// empty before any assignment.
        /// </summary>
        private string name = "";
        private string absolutePath = "";
        private string category = "";

        public ClipArt()
        {
        }
    }
}
