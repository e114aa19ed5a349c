using System.ComponentModel;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// One entry of a tag group in the tag cloud: its caption, how many items carry it (the cloud
    /// keeps the most frequent tags when space runs out) and the size its element took on screen
    /// (the cloud panel lays the entries out from it).
    /// </summary>
    public class TagItemViewModel : INotifyPropertyChanged
    {
        private string title;
        private long occurrence;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title
        {
            get { return title; }
            set
            {
                if (title != value)
                {
                    title = value;
                    ReportPropertyChanged(nameof(Title));
                }
            }
        }

        public long Occurrence
        {
            get { return occurrence; }
            set
            {
                if (occurrence != value)
                {
                    occurrence = value;
                    ReportPropertyChanged(nameof(Occurrence));
                }
            }
        }

        /// <summary>
        /// The width of the entry's element as last measured by the tag cloud panel.
        /// </summary>
        public double ItemWidth { get; set; }

        /// <summary>
        /// The height of the entry's element as last measured by the tag cloud panel.
        /// </summary>
        public double ItemHeight { get; set; }

        public override string ToString()
        {
            return title;
        }

        private void ReportPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
