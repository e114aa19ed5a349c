/*
 * Restores a last view that reopens one slideshow, identified by a numeric key kept in
 * Configuration. TrySelectView accepts only configurations that contain that key and copies it in
 * before deferring to the base selection. The loaded-event overrides bind the deferred base to the
 * SlideshowsLoaded event of the slideshow browsing view model. LoadedFunc looks up the slideshow
 * whose PKSlideshow equals Key and assigns it to ItemContext only when there is a match.
 */
#region Using Directives

using global::System;
using global::System.ComponentModel.Composition;

using global::System.Linq;

using global::Elnolin.Sdk.Features.LastView;
using global::Elnolin.Sdk.ViewModels;

using global::Elnolin.ViewModels;

#endregion

namespace Elnolin.Features.LastView
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(SlideshowLastView.ContractName, typeof(ILastView))]
    [Export(SlideshowLastView.ContractName, typeof(IKeyedLastView))]
    internal class SlideshowLastView : DeferredSimpleLastView, IKeyedLastView
    {
        #region Public Constants

        public const string ContractName = "Projects.Slideshow";

        #endregion

        #region Private Fields

        private const string KeyKey = "key";

        private readonly SlideshowBrowsingViewModel slideshowBrowsingView;

        #endregion

        #region Constructor

        [ImportingConstructor]
        public SlideshowLastView(IMainViewModel mainView, SlideshowBrowsingViewModel slideshowBrowsingView)
            : base(mainView)
        {
            if(slideshowBrowsingView == null) { throw new ArgumentNullException(nameof(slideshowBrowsingView)); }
            
            this.slideshowBrowsingView = slideshowBrowsingView;

            this.Name = SlideshowLastView.ContractName;
            this.ViewMode = "MainViewMode.SlideshowDetails";
        }
        #endregion

        #region SlideshowLastView Implementation

        public long Key
        {
            // Returns -1 when the key is absent; a stored value must be a boxed long, because any
            // other boxed type fails the unboxing cast.
            get => !this.Configuration.ContainsKey(KeyKey) ? -1L : (long)this.Configuration[KeyKey]; 
            
            set => this.Configuration[KeyKey] = value;
        }

        public override bool TrySelectView(global::System.Collections.Generic.IDictionary<string, object> configuration)
        {
            // A null configuration, or one without the key, cannot identify a slideshow, so false
            // is returned and the base is never called.
            if(configuration == null || !configuration.ContainsKey(KeyKey))
            {
                return false;
            }

            // Stored before the base call so that Key matches the requested slideshow while the
            // base selection runs.
            this.Configuration[KeyKey] = configuration[KeyKey];
            return base.TrySelectView(configuration);
        }

        #endregion

        #region Overrides

        protected override void AttachLoadedEventHandler(global::System.EventHandler handler)
        {
            slideshowBrowsingView.SlideshowsLoaded += handler;
        }

        protected override void DetachLoadedEventHandler(global::System.EventHandler handler)
        {
            slideshowBrowsingView.SlideshowsLoaded -= handler;
        }

        protected override Func<bool> LoadedFunc
        {
            get
            {
                return () =>
                {
                    // Example: Key 17 selects the first slideshow whose PKSlideshow is 17; with no
                    // stored key, Key is -1.
                    var item = slideshowBrowsingView.Slideshows.FirstOrDefault(x =>  x.PKSlideshow == this.Key);
                    if (item == null) { return false; }

                    this.ItemContext = item;

                    return true;
                };
            }
        }
        #endregion
    }
}
