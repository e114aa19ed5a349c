using System.ComponentModel;
using System.Windows.Media;

namespace Utilities.Common
{
    /// <summary>
    /// One choice of a list the user picks from (a schedule, a weekday, a help page): its value, text
    /// and pictures; the list follows changes of its checked and enabled state.
    /// </summary>
    public class PresentationSourceItem : INotifyPropertyChanged
    {
        private bool isChecked;
        private bool isEnable;

        public event PropertyChangedEventHandler PropertyChanged;

        public PresentationSourceItem(object id)
        {
            ID = id;
        }

        public PresentationSourceItem(object id, string title)
            : this(id)
        {
            Title = title;
        }

        /// <summary>The value the item stands for (an enum member or a number).</summary>
        public object ID { get; private set; }

        public string Title { get; set; }

        public ImageSource Image { get; set; }

        public ImageSource ImagePressed { get; set; }

        public bool IsProFeature { get; set; }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        public bool IsEnable
        {
            get { return isEnable; }
            set
            {
                isEnable = value;
                OnPropertyChanged("IsEnable");
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
