/*
 * Base user control for TV show views that holds a ViewSetting and reports when it is replaced, so
 * bindings to Setting update.
 */
using System.ComponentModel;
using System.Windows.Controls;
using Elnolin.Sdk.Helper;

namespace MiniHub.Views
{
    public class TVShowViewBase:UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private ViewSetting setting;
        public ViewSetting Setting
        {
            get { return this.setting; }
            set
            {
                // Assigning the value it already holds raises no PropertyChanged event; null is
                // accepted like any other value.
                if (this.setting != value)
                {
                    this.setting = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Setting)));
                }
            }
        }
    }
}
