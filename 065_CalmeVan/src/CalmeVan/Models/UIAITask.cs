using System.ComponentModel;
using System.Windows.Media;
using CymeLix.NET.AI.Task;

namespace CalmeVan.Models
{
    /// <summary>
    /// One AI task the user can tick in the AI panel: its name, picture, group, the action it asks
    /// the cloud for, and its credit cost once known.
    /// </summary>
    public class UIAITask : INotifyPropertyChanged
    {
        private bool _isChecked;
        private int? _cost;

        public string DisplayName { get; set; }

        public ImageSource DisplayImage { get; set; }

        public TaskGroup Group { get; set; }

        public string Action { get; set; }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    OnPropertyChanged(nameof(IsChecked));
                }
            }
        }

        public int? Cost
        {
            get { return _cost; }
            set
            {
                _cost = value;
                OnPropertyChanged(nameof(Cost));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
