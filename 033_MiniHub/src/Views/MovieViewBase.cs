using System.ComponentModel;
using System.Windows.Controls;
using Elnolin.Sdk.Helper;

namespace MiniHub.Views
{
    /// <summary>
    /// Base of the movie views: the saved view setting (thumbnail size, sorting) of the movie list
    /// shown, as TVShowViewBase is for the TV show views.
    /// </summary>
    public class MovieViewBase : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private ViewSetting setting;

        public ViewSetting Setting
        {
            get { return this.setting; }
            set
            {
                if (this.setting != value)
                {
                    this.setting = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Setting)));
                }
            }
        }
    }
}
