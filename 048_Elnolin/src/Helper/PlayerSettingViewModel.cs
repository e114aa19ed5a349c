using System.ComponentModel;
using Ellemex.Library;

namespace Elnolin.Helper
{
    /// <summary>
    /// One choosable player setting (e.g. a video language): its text, the command that selects it
    /// and whether it is the one in use.
    /// </summary>
    public sealed class PlayerSettingViewModel : INotifyPropertyChanged
    {
        private bool isChecked;

        public string Title { get; set; }

        public string ToolTip { get; set; }

        public GenericCommand Command { get; set; }

        public bool IsChecked
        {
            get
            {
                return this.isChecked;
            }
            set
            {
                if (this.isChecked != value)
                {
                    this.isChecked = value;
                    this.ReportPropertyChanged("IsChecked");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void ReportPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
