/*
 * Base for last views that reopen a smart album of a given SmartAlbumType from a smart album
 * manager's sidebar items. The loaded-event overrides subscribe to the manager's AlbumsLoaded
 * event, and LoadedFunc assigns the result of the overridable FindAlbum to ItemContext. Subclasses
 * choose the manager through their constructor and can narrow FindAlbum, as the tag variants do
 * with a key.
 */
#region Using Directives

using global::System;
using global::System.ComponentModel.Composition;
using global::System.Collections.ObjectModel;

using global::System.Linq;

using global::Elnolin.Sdk.ViewModels;

using global::Ellemex.Framework.MediaLibrary;

using global::Elnolin.ViewModels;

#endregion

namespace Elnolin.Features.LastView
{
    internal class SmartAlbumLastView : global::Elnolin.Sdk.Features.LastView.DeferredSimpleLastView
    {
        #region Private Definitions

        private readonly SmartAlbumManagerViewModel smartAlbumManager;

        #endregion

        #region Constructor

        [ImportingConstructor]
        public SmartAlbumLastView(global::Elnolin.Sdk.ViewModels.IMainViewModel mainView, SmartAlbumManagerViewModel smartAlbumManager) : base(mainView)
        {
            if(smartAlbumManager == null) { throw new ArgumentNullException(nameof(smartAlbumManager)); }

            this.smartAlbumManager = smartAlbumManager;
        }

        #endregion

        #region SmartAlbumLastView Implementation

        public SmartAlbumType SmartAlbumType { get; set; }
        #endregion

        #region Overrides 

        protected override void AttachLoadedEventHandler(EventHandler handler)
        {
            smartAlbumManager.AlbumsLoaded += handler;
        }

        protected override void DetachLoadedEventHandler(EventHandler handler)
        {
            smartAlbumManager.AlbumsLoaded -= handler;
        }

        /// <summary>
        /// Reports success whether or not FindAlbum found a match, so ItemContext can be set to
        /// null here.
        /// </summary>
        protected override Func<bool> LoadedFunc => () =>
        {
            this.ItemContext = FindAlbum();
            return true;
        };

        #endregion

        #region Protected Members

        protected virtual SmartAlbumViewModelBase FindAlbum()
        {
            // Cast is applied lazily, so every item context visited before the first match must be
            // a SmartAlbumViewModelBase, or an InvalidCastException is thrown.
            return this.CustomItems.Select(item => item.ItemContext).Cast<SmartAlbumViewModelBase>().FirstOrDefault(album => album.SmartAlbumType == this.SmartAlbumType);
        }

        protected ObservableCollection<SidebarItem> CustomItems => smartAlbumManager.CustomItems;
        #endregion
    }
}
