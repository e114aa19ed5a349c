using System.ComponentModel;

namespace Utilities.Common
{
    /// <summary>
    /// What a common dialog shows; the dialog follows changes of its main text.
    /// </summary>
    public class CommonDialogStructure : INotifyPropertyChanged
    {
        private string mainInfo;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title { get; set; }

        public string MainInfo
        {
            get { return mainInfo; }
            set
            {
                mainInfo = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("MainInfo"));
            }
        }
    }
}
