/*
 * Restores a remembered face-group view: it is exported to MEF under the "Image.FaceGroup"
 * contract as both ILastView and IKeyedLastView. The group key lives in the inherited
 * Configuration dictionary. Content loading is deferred until the faces browsing view model raises
 * GroupsLoaded. Selection succeeds only when the incoming configuration carries a key, the base
 * selection succeeds, and the main view accepts the face-browsing mode with the matching group.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Elnolin.Sdk.Features.LastView;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// NonShared gives each import its own instance, so each holds its own Configuration key.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export("Image.FaceGroup", typeof(ILastView))]
    [Export("Image.FaceGroup", typeof(IKeyedLastView))]
    public class FaceGroupLastView : DeferredContentLastView, IKeyedLastView
    {
        public const string ContractName = "Image.FaceGroup";

        private const string KeyKey = "key";

        private readonly FacesBrowsingViewModel facesBrowsingView;

        [ImportingConstructor]
        public FaceGroupLastView(IMainViewModel mainView, [Import("MainViewMode.ImageLibrary")] ViewModelBase targetView,
            FacesBrowsingViewModel facesBrowsingView)
            : base(mainView)
        {
            if (facesBrowsingView == null)
            {
                throw new ArgumentNullException("facesBrowsingView");
            }

            if (targetView == null)
            {
                throw new ArgumentNullException("targetView");
            }

            this.facesBrowsingView = facesBrowsingView;

            Name = ContractName;
            NeededPlugins = new[] { "AppStore.Plugin", "FaceRecognition.Plugin" };

            // The "as" cast leaves TargetView null when the imported view is not a
            // MainViewModelBase.
            TargetView = targetView as MainViewModelBase;

            ViewMode = "MainViewMode.ImageLibrary";

            ItemContext = FaceItemViewMode.FaceMainBrowsing;
            ContentViewMode = "MainViewMode.FaceBrowsing";
        }

        protected override void AttachLoadedEventHandler(EventHandler handler)
        {
            facesBrowsingView.GroupsLoaded += handler;

            // Subscribing before LoadGroup lets the handler see a GroupsLoaded raised during that
            // call.
            facesBrowsingView.LoadGroup();
        }

        protected override void DetachLoadedEventHandler(EventHandler handler)
        {
            facesBrowsingView.GroupsLoaded -= handler;
        }

        public long Key
        {
            // Returns -1 when no key is stored; a stored value must be a boxed long, since
            // unboxing a boxed int throws.
            get { return Configuration.ContainsKey(KeyKey) ? (long)Configuration[KeyKey] : -1; }
            set { Configuration[KeyKey] = value; }
        }

        public override bool TrySelectView(IDictionary<string, object> configuration)
        {
            if (configuration == null ||
                !configuration.ContainsKey(KeyKey))
            {
                return false;
            }

            // Copied first so that Key reads the new value when the group is looked up below.
            Configuration[KeyKey] = configuration[KeyKey];

            var selected = base.TrySelectView(configuration);

            if (selected)
            {
                // The group is null when no loaded group has this key.
                var group = facesBrowsingView.FaceGroups.FirstOrDefault(g => g.GroupKey == Key);

                selected = MainView.TrySelectView("MainViewMode.FaceBrowsing", group);
            }

            return selected;
        }
    }
}
