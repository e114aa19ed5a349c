/*
 * Singleton that owns one Category per entry of CategoryTypes and fills them by running loaders in
 * the background. Initialize starts six loaders and counts them down; each completion unsubscribes
 * itself, and the last one marks the manager initialized, raises InitializeCompleted and then
 * publishes LibraryLoadedEvent. Sample music uses a separate two-loader countdown that ends in
 * MusicLoadedEvent. Effect lookups walk the effect, audio-effect, text and transition categories
 * in that order, skip custom effects, and fall back to HiddenEffects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using SelleVan.Assets.Interface;
using SelleVan.AssetsManager.AssetsLoader;
using SelleVan.Common;
using SelleVan.Editing;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// Holds the asset categories (effects, texts, transitions, graphics, themes, templates) and
    /// fills them once with the loaders. When every loader has finished, the manager is
    /// initialized: InitializeCompleted is raised and LibraryLoadedEvent published. The sample
    /// music loads apart, on request, and ends with MusicLoadedEvent.
    /// </summary>
    public sealed class CategoryManager
    {
        /// <summary>
        /// Created when the class is first used; the private constructor keeps this the only
        /// instance.
        /// </summary>
        private static readonly CategoryManager _instance = new CategoryManager();
        private readonly Dictionary<CategoryType, Category> _categories = new Dictionary<CategoryType, Category>();
        private readonly SampleFileProvider _sampleFileProvider = new SampleFileProvider();
        private readonly SampleMusicProvider _sampleMusicProvider = new SampleMusicProvider();
        private readonly VideoFormatAdapter _videoFormatAdapter;
        /// <summary>
        /// Loaders of the current Initialize run still to report; it reaches 0 exactly once per
        /// run.
        /// </summary>
        private int _pendingLoaders;
        private int _pendingMusicLoaders;
        /// <summary>
        /// Set while loaders run so a second Initialize in that window returns instead of starting
        /// them again.
        /// </summary>
        private bool _isInitializing;

        /// <summary>
        /// Only these types get a category; GetCategory returns null for any other CategoryType.
        /// </summary>
        private static readonly CategoryType[] CategoryTypes =
        {
            CategoryType.VideoEffect, CategoryType.AudioEffect, CategoryType.Text, CategoryType.Transition,
            CategoryType.Graphics, CategoryType.Music, CategoryType.MovieWizardTemplate, CategoryType.SampleFile,
            CategoryType.GraphicObject, CategoryType.PictureInPictureTemplate, CategoryType.Background,
        };

        private CategoryManager()
        {
            foreach (CategoryType type in CategoryTypes)
            {
                // Each category is named after its enum value, for example "VideoEffect".
                _categories.Add(type, new Category(type.ToString(), type));
            }
            // The adapter gets the same sample file provider that SampleFileLoader fills during
            // Initialize.
            _videoFormatAdapter = new VideoFormatAdapter(_sampleFileProvider, new GraphicObjectProvider());
        }

        public static CategoryManager Instance
        {
            get { return _instance; }
        }

        public bool IsInitialized { get; private set; }

        public event EventHandler InitializeCompleted;

        public VideoFormatAdapter VideoFormatAdapter
        {
            get { return _videoFormatAdapter; }
        }

        public SampleMusicProvider SampleMusicProvider
        {
            get { return _sampleMusicProvider; }
        }

        /// <summary>
        /// Starts the loaders once; later calls do nothing.
        /// </summary>
        public void Initialize()
        {
            if (IsInitialized || _isInitializing)
            {
                return;
            }
            _isInitializing = true;
            List<ILoader> loaders = new List<ILoader>
            {
                new EffectLoader(), new GraphicsLoader(), new MovieThemesLoader(), new PictureInPictureLoader(),
                new SampleFileLoader(_sampleFileProvider), new GpuCapbilityLoader(),
            };
            // The count is set before any loader starts, so a loader that completes at once cannot
            // drive it to 0 early.
            _pendingLoaders = loaders.Count;
            foreach (ILoader loader in loaders)
            {
                // Subscribing before LoadAsync ensures no completion is missed.
                loader.LoadCompleted += Loader_LoadCompleted;
                loader.LoadAsync();
            }
        }

        private void Loader_LoadCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ((ILoader)sender).LoadCompleted -= Loader_LoadCompleted;
            // A failed loader is only traced and still counts as finished, so initialization
            // completes even when loaders fail.
            if (e.Error != null)
            {
                NVTrace.ExceptionOutput(e.Error);
            }
            // With six loaders, the first five completions return here and the sixth brings the
            // count to 0 and finishes.
            if (--_pendingLoaders > 0)
            {
                return;
            }
            _isInitializing = false;
            IsInitialized = true;
            // The delegate is read into a local so it cannot change between the null check and the
            // call.
            EventHandler handler = InitializeCompleted;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
            // Subscribers to InitializeCompleted always run before LibraryLoadedEvent is
            // published.
            EditingSolution.GetEvent<LibraryLoadedEvent>().Publish(new LibraryLoadedEventArgs());
        }

        /// <summary>
        /// Loads the sample music and audio; MusicLoadedEvent follows when both are read.
        /// </summary>
        public void LoadMusicSample()
        {
            // Ignores calls while a run is in progress; once both loaders have finished the count
            // is 0 again and a later call loads again.
            if (_pendingMusicLoaders > 0)
            {
                return;
            }
            List<ILoader> loaders = new List<ILoader> { new MusicLoader(), new SampleAudioLoader() };
            _pendingMusicLoaders = loaders.Count;
            foreach (ILoader loader in loaders)
            {
                loader.LoadCompleted += MusicLoader_LoadCompleted;
                loader.LoadAsync();
            }
        }

        private void MusicLoader_LoadCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ((ILoader)sender).LoadCompleted -= MusicLoader_LoadCompleted;
            // Errors are not checked here, so MusicLoadedEvent is published even when a loader
            // fails.
            if (--_pendingMusicLoaders == 0)
            {
                EditingSolution.GetEvent<MusicLoadedEvent>().Publish(new MusicLoadedEventArgs());
            }
        }

        public Category GetCategory(CategoryType type)
        {
            Category category;
            return _categories.TryGetValue(type, out category) ? category : null;
        }

        /// <summary>
        /// The category that lists the effects of the type in the advanced (timeline) mode: the
        /// effect, text and transition categories; null for other types.
        /// </summary>
        public Category GetAdvancedModeCategory(CategoryType type)
        {
            // Only the four effect-like types have an advanced-mode category; the rest, for
            // example Music, give null.
            switch (type)
            {
                case CategoryType.VideoEffect:
                case CategoryType.AudioEffect:
                case CategoryType.Text:
                case CategoryType.Transition:
                    return GetCategory(type);
                default:
                    return null;
            }
        }

        private IEnumerable<EffectAsset> AllEffects()
        {
            // Enumerated lazily in this fixed order, so when several effects match, the one from
            // the earlier category wins.
            foreach (CategoryType type in new[] { CategoryType.VideoEffect, CategoryType.AudioEffect, CategoryType.Text, CategoryType.Transition })
            {
                foreach (StaticGroup group in GetCategory(type).Groups)
                {
                    foreach (Asset asset in group.Assets)
                    {
                        EffectAsset effect = asset as EffectAsset;
                        // Custom effects are left out of every lookup that uses this enumeration.
                        if (effect != null && !effect.IsCustom)
                        {
                            yield return effect;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The effect with the GUID and, for subId 0 or more, that preset; hidden effects are
        /// looked up last.
        /// </summary>
        public EffectAsset GetEffectByID(Guid id, int subId)
        {
            foreach (EffectAsset effect in AllEffects())
            {
                // A negative subId matches any preset: with subId -1 the first effect carrying the
                // GUID is returned.
                if (effect.ID == id && (subId < 0 || effect.SubId == subId))
                {
                    return effect;
                }
            }
            // Only reached when no non-custom category effect matched.
            return HiddenEffects.GetEffectByID(id, subId);
        }

        public EffectAsset GetEffectByID(AssetId assetId)
        {
            // A null id returns null without searching the categories or the hidden effects.
            if (assetId == null)
            {
                return null;
            }
            foreach (EffectAsset effect in AllEffects())
            {
                if (effect.AssetID == assetId)
                {
                    return effect;
                }
            }
            return HiddenEffects.GetEffectByID(assetId);
        }

        /// <summary>
        /// Two speed (fast/slow motion) effects can't be on one clip together.
        /// </summary>
        public bool NotAllowExistAtSameTime(EffectAsset source, EffectAsset target)
        {
            // False when either effect is null; true only if both ids are speed effects.
            return source != null && target != null && source.ID.IsSpeedEffect() && target.ID.IsSpeedEffect();
        }

        /// <summary>
        /// The video transitions of the transition category.
        /// </summary>
        public IList<AssetId> GetAllVideoTransitions()
        {
            List<AssetId> transitions = new List<AssetId>();
            foreach (StaticGroup group in GetCategory(CategoryType.Transition).Groups)
            {
                foreach (Asset asset in group.Assets)
                {
                    EffectAsset effect = asset as EffectAsset;
                    // Each AssetID is added once, in the order first met; Contains is a linear
                    // search over the list built so far.
                    if (effect != null && effect.MediaType == MediaTypes.VideoTransition && !transitions.Contains(effect.AssetID))
                    {
                        transitions.Add(effect.AssetID);
                    }
                }
            }
            return transitions;
        }
    }
}
