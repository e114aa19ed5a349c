/*
 * Manages posters: a local folder, an observable poster collection, the poster being edited, the
 * current image, and load and update calls.
 */
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace Elnolin.Sdk.ViewModels
{
    public interface IPosterOwner
    {
        string EditingPoster { get; set; }

        ObservableCollection<PosterViewModel> Posters { get; }

        string LocalPosterFolder { get; }

        ImageSource PosterImage { get; set; }

        void UpdatePosters();
        
        void LoadPosters();
    }
}
