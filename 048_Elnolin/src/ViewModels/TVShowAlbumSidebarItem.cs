/*
 * Sidebar entry for one TV show album that tracks the album's name and thumbnail. It listens to
 * the TVShowAlbumViewModel held in ItemContext: a name change updates SidebarTitle, and a
 * FirstItem change re-raises DefaultThumbnail. When the first episode's small thumbnail arrives
 * later, it re-raises DefaultThumbnail once more. Its "add to" command forwards to the shared
 * TVShowAlbumBrowsingViewModel, passing this album as the parameter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Ellemex.Library;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.Interfaces;
using Elnolin.Views;
using System.ComponentModel.Composition;
using Elnolin.Sdk;
using System.Globalization;
using Ellemex.MediaLibrary;

namespace Elnolin.ViewModels
{
    public class TVShowAlbumSidebarItem : SidebarItem, IAddToApplicable
    {
        /// <summary>
        /// Prefix for AutomationId; the sidebar title is appended after a dot.
        /// </summary>
        public const string AutomationIdString = "Sidebar.MovieAlbum";

        public TVShowAlbumSidebarItem(TVShowAlbumViewModel viewModel)
            : this(viewModel, "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_album_16.png")
        {
        }

        /// <summary>
        /// SidebarTitle is set only for a non-null viewModel. The PropertyChanged hookup runs only
        /// when ItemContext holds a TVShowAlbumViewModel, so a null or other context gets no live
        /// title or thumbnail updates.
        /// </summary>
        public TVShowAlbumSidebarItem(TVShowAlbumViewModel viewModel, string iconPath)
            : base(iconPath, "MainViewMode.TVShowAlbumBrowsing", viewModel)
        {
            ContextMenu = new AlbumSidebarContextMenu("SidebarContextMenuId.TVShowCreateNew");
            if (viewModel != null)
                SidebarTitle = viewModel.AlbumName;

            if (SmartAlbumViewModel != null)
                SmartAlbumViewModel.PropertyChanged += albumViewModel_PropertyChanged;
        }

        public override string AutomationId
        {
            // Formats with the invariant culture, so the id does not depend on the user's locale:
            // a title of "Kids" yields "Sidebar.MovieAlbum.Kids".
            get { return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", AutomationIdString, SidebarTitle); }
        }

        public override void DeleteAction()
        { }

        public TVShowAlbumViewModel SmartAlbumViewModel
        {
            get { return ItemContext as TVShowAlbumViewModel; }
        }

        public bool CanApplyAddTo
        {
            get
            {
                // Builds a fresh command on each read and asks it, so the answer always comes from
                // the browsing view model's current AddToAlbumCommand.
                return AddToAlbumCommand.CanExecute(null);
            }
        }

        public ICommand AddToAlbumCommand
        {
            get
            {
                // A new command object is returned on every get. Both callbacks ignore their
                // argument: they resolve TVShowAlbumBrowsingViewModel from the container at call
                // time and pass the album from ItemContext, or null if it is another type.
                return new GenericCommand() {
                    CanExecuteCallback = a => {
                        TVShowAlbumViewModel m = ItemContext as TVShowAlbumViewModel;
                        return CompositionHelper.Default.Container.GetExportedValue<TVShowAlbumBrowsingViewModel>().AddToAlbumCommand.CanExecute(m);
                    },
                    ExecuteCallback = a =>
                    {
                        TVShowAlbumViewModel m = ItemContext as TVShowAlbumViewModel;
                        CompositionHelper.Default.Container.GetExportedValue<TVShowAlbumBrowsingViewModel>().AddToAlbumCommand.Execute(m);
                    }
                };
            }
        }

        /// <summary>
        /// On a FirstItem change it refreshes DefaultThumbnail right away and also subscribes to
        /// the new first episode. A thumbnail that is still loading can then trigger another
        /// refresh through FirstItem_PropertyChanged.
        /// </summary>
        private void albumViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "FirstItem")
            {
                ReportPropertyChanged("DefaultThumbnail");
                if (SmartAlbumViewModel.FirstItem != null)
                {
                    SmartAlbumViewModel.FirstItem.PropertyChanged += FirstItem_PropertyChanged;
                }
            }
            else if (e.PropertyName == "AlbumName")
            {
                SidebarTitle = SmartAlbumViewModel.AlbumName;
            }
        }

        /// <summary>
        /// One-shot: the first SmallThumbnail change refreshes DefaultThumbnail and then detaches
        /// the handler from the album's current FirstItem.
        /// </summary>
        void FirstItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SmallThumbnail")
            {
                ReportPropertyChanged("DefaultThumbnail");
                if (SmartAlbumViewModel.FirstItem != null)
                {
                    SmartAlbumViewModel.FirstItem.PropertyChanged -= FirstItem_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Fallback order is the episode poster looked up by show key, season and episode, then the
        /// first episode's SmallThumbnail, then ImageProvider.DefaultThumbnail. The last is also
        /// used when there is no first item or ItemContext is not an album.
        /// </summary>
        public ImageSource DefaultThumbnail
        {
            get
            {
                if (!(ItemContext is TVShowAlbumViewModel))
                {
                    return ImageProvider.DefaultThumbnail;
                }

                if (SmartAlbumViewModel.FirstItem != null)
                {
                    EpisodeItemViewModel item = SmartAlbumViewModel.FirstItem;
                    ImageSource thumbnail = PosterViewModel.GetEpisodePoster(null, item.TVShowKey, null, item.Season, null, item.Episode, null, null);
                    if (thumbnail == null)
                    {
                        thumbnail = SmartAlbumViewModel.FirstItem.SmallThumbnail;
                    }
                    return thumbnail;
                }

                return ImageProvider.DefaultThumbnail;
            }
        }
    }
}
