using System.Collections.Generic;
using System.ComponentModel;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// One scene tag of the scene tag screen with the photos that carry it (in creation-time order).
    /// </summary>
    public class ImageSceneTagGroupItemViewModel : INotifyPropertyChanged
    {
        private IList<SceneTagItemViewModel> items = new List<SceneTagItemViewModel>();

        public event PropertyChangedEventHandler PropertyChanged;

        public long SceneTagKey { get; set; }

        public string Name { get; set; }

        public IList<SceneTagItemViewModel> Items
        {
            get { return items; }
            set
            {
                items = value ?? new List<SceneTagItemViewModel>();
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Items)));
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
