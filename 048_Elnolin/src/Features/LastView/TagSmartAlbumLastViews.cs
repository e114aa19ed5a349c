/*
 * Narrows smart album last views to tag albums, where several albums share SmartAlbumType.Tag and
 * a numeric key in Configuration picks one. TagSmartAlbumLastView adds the key, the keyed
 * TrySelectView and a FindAlbum that matches both type and key, and it has no export attribute or
 * importing constructor of its own. ImageTagSmartAlbumLastView and VideoTagSmartAlbumLastView
 * supply the manager type, contract name and view mode. Both are exported under ILastView and
 * IKeyedLastView with a NonShared policy, so each import gets a new view.
 */
#region Using Directives

using global::System;
using global::System.ComponentModel.Composition;

using global::System.Linq;

using global::Elnolin.Sdk.ViewModels;

using global::Ellemex.Framework.MediaLibrary;

using global::Elnolin.Sdk.Features.LastView;

using global::Elnolin.ViewModels;

#endregion

namespace Elnolin.Features.LastView
{
    internal class TagSmartAlbumLastView : SmartAlbumLastView, IKeyedLastView
    {
        #region Private Fields

        private const string KeyKey = "key";

        #endregion

        #region Constructor

        public TagSmartAlbumLastView(IMainViewModel mainView, SmartAlbumManagerViewModel smartAlbumManager)
            : base(mainView, smartAlbumManager)
        {
            // Derived constructors run after this one, so the image and video subclasses replace
            // this view mode with their own.
            this.ViewMode = "MainViewMode.SmartAlbumBrowsing";
            this.SmartAlbumType = SmartAlbumType.Tag;
        }
        #endregion

        #region TagSmartAlbumLastView Implementation

        public long Key
        {
            // Returns -1 when the key is absent; any stored value must be a boxed long.
            get => !this.Configuration.ContainsKey(KeyKey) ? -1L : (long)this.Configuration[KeyKey]; 

            set => this.Configuration[KeyKey] = value;
        }

        #endregion

        #region Overrides 

        /// <summary>
        /// Example: with Key 7, only an album whose SmartAlbumType is Tag and whose SmartAlbumKey
        /// is 7 is returned; with no stored key, the comparison uses -1.
        /// </summary>
        protected override SmartAlbumViewModelBase FindAlbum()
        {
            //We services Only one album per Tag
            return this.CustomItems.Select(item => item.ItemContext).Cast<SmartAlbumViewModelBase>().FirstOrDefault(album => album.SmartAlbumType == this.SmartAlbumType && album.SmartAlbumKey == this.Key);
        }

        public override bool TrySelectView(global::System.Collections.Generic.IDictionary<string, object> configuration)
        {
            // Without a key the tag album cannot be identified, so selection fails before the base
            // is reached.
            if(configuration == null || !configuration.ContainsKey(KeyKey))
            {
                return false;
            }

            // Stored before the base call so that Key already holds the requested tag album.
            this.Configuration[KeyKey] = configuration[KeyKey];
            return base.TrySelectView(configuration);
        }

        #endregion
    }
    
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(ImageTagSmartAlbumLastView.ContractName, typeof(ILastView))]
    [Export(ImageTagSmartAlbumLastView.ContractName, typeof(IKeyedLastView))]
    internal class ImageTagSmartAlbumLastView : TagSmartAlbumLastView
    {
        #region Public Constants
        
        /// <summary>
        /// Serves as both the export contract and the view's Name.
        /// </summary>
        public const string ContractName = "Image.SmartAlbum";
        #endregion
        
        #region Constructor

        [ImportingConstructor]
        public ImageTagSmartAlbumLastView(IMainViewModel mainView,
       ImageSmartAlbumManagerViewModel smartAlbumManager)
            : base(mainView, smartAlbumManager)
        {
            this.Name = ImageTagSmartAlbumLastView.ContractName;
            this.ViewMode = "MainViewMode.ImageSmartAlbumBrowsing";
            this.SmartAlbumType = Ellemex.Framework.MediaLibrary.SmartAlbumType.Tag;
        }
        #endregion
    }

    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(VideoTagSmartAlbumLastView.ContractName, typeof(ILastView))]
    [Export(VideoTagSmartAlbumLastView.ContractName, typeof(IKeyedLastView))]
    internal class VideoTagSmartAlbumLastView : TagSmartAlbumLastView
    {
        #region Public Constants
        
        public const string ContractName = "Video.SmartAlbum";
        #endregion
        
        #region Constructor

        [ImportingConstructor]
        public VideoTagSmartAlbumLastView(IMainViewModel mainView,
            VideoSmartAlbumManagerViewModel smartAlbumManager)
            : base(mainView, smartAlbumManager)
        {
            this.Name = VideoTagSmartAlbumLastView.ContractName;
            this.ViewMode = "MainViewMode.VideoSmartAlbumBrowsing";
            this.SmartAlbumType = Ellemex.Framework.MediaLibrary.SmartAlbumType.Tag;
        }
        #endregion
    }
}
