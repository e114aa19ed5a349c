using System;
using System.Windows.Input;
using Ellemex.Library;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// One music smart playlist (rated, recently added or recently played music) as the music
    /// smart playlist screen lists it: the item context of its sidebar entry.
    /// </summary>
    public class SmartPlaylistViewModel : ViewModelBase
    {
        private readonly Action<SmartPlaylistViewModel> delete;

        public SmartPlaylistViewModel(SmartPlaylistType playlistType, string title, Action<SmartPlaylistViewModel> delete)
        {
            PlaylistType = playlistType;
            Title = title;
            this.delete = delete;
        }

        public SmartPlaylistType PlaylistType { get; private set; }

        public string Title { get; private set; }

        /// <summary>
        /// Takes the smart playlist out of the sidebar.
        /// </summary>
        public ICommand DeleteSmartPlaylistCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter => delete != null,
                    ExecuteCallback = parameter => delete(this)
                };
            }
        }

        public override string ToString()
        {
            return Title;
        }
    }
}
