/*
 * Keeps one process-wide list of tags. It combines the local media library's user and scene tags
 * with the items of every imported tag items provider. Load imports and subscribes to the
 * providers once, reads the library tags through the library's BeginInvoke, swaps them in under a
 * lock, and then, on the application dispatcher, clears the loading flag, sets IsLoaded and raises
 * Loaded. Tags builds a fresh list at each call from the library snapshot plus the items of
 * providers that are initialized. A provider change raises Loaded again, but only after the first
 * read has finished.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;

namespace Elnolin.Helper
{
    /// <summary>
    /// The tags the tag views show: the library's user and scene tags, and the tag items of every exported
    /// tag items provider (places, persons...). IsLoaded turns true once all of them are read; Loaded is
    /// raised after each read and whenever a provider reports a change.
    /// </summary>
    public sealed class MediaTagsHelper : INotifyPropertyChanged
    {
        /// <summary>
        /// The Lazy creates the single instance on the first access to Default.
        /// </summary>
        private static readonly Lazy<MediaTagsHelper> instance = new Lazy<MediaTagsHelper>(() => new MediaTagsHelper());

        /// <summary>
        /// Guards the swap of libraryTags in the library callback against reads of it in Tags.
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// Stays empty until the first Load calls SatisfyImports, so Tags returns only library tags
        /// before then.
        /// </summary>
        [ImportMany(ExportTagItemsProviderAttribute.ContractName, typeof(ITagItemsProvider), AllowRecomposition = true)]
        private IEnumerable<Lazy<ITagItemsProvider>> providers = Enumerable.Empty<Lazy<ITagItemsProvider>>();

        private List<ITagItem> libraryTags = new List<ITagItem>();

        private bool isLoaded;

        /// <summary>
        /// Set when a read starts and cleared on the dispatcher after it ends, so overlapping Load
        /// calls return early.
        /// </summary>
        private bool isLoading;

        /// <summary>
        /// Ensures that imports and ItemsChanged subscriptions happen once per instance.
        /// </summary>
        private bool isImported;

        private MediaTagsHelper()
        {
        }

        public static MediaTagsHelper Default
        {
            get { return instance.Value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised once the tags are read (and again after a change of them).
        /// </summary>
        public event EventHandler Loaded;

        public bool IsLoaded
        {
            get { return isLoaded; }
            private set
            {
                // Notifies only on an actual change; the code shown here never sets IsLoaded back
                // to false.
                if (isLoaded != value)
                {
                    isLoaded = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsLoaded)));
                }
            }
        }

        /// <summary>
        /// All tags known now: the library's, then those of the providers that are initialized.
        /// </summary>
        public IEnumerable<ITagItem> Tags
        {
            get
            {
                List<ITagItem> tags;
                lock (syncRoot)
                {
                    // The list is copied under the lock, so callers never hold the shared list,
                    // and a concurrent swap is seen either whole or not at all.
                    tags = new List<ITagItem>(libraryTags);
                }

                // Reading lazy.Value creates a provider if it does not exist yet. Providers that
                // are not initialized are skipped, and OfType drops items that are not ITagItem.
                foreach (var provider in providers.Select(lazy => lazy.Value).Where(provider => provider.Initialized))
                {
                    var items = provider.Items;
                    if (items != null)
                    {
                        tags.AddRange(items.OfType<ITagItem>());
                    }
                }

                return tags;
            }
        }

        /// <summary>
        /// Reads the library's tags anew, so tags added since the last read appear (a call while a read
        /// runs does nothing).
        /// </summary>
        public void Load()
        {
            if (isLoading)
            {
                return;
            }

            isLoading = true;
            if (!isImported)
            {
                isImported = true;
                CompositionHelper.Default.SatisfyImports(this);
                foreach (var provider in providers.Select(lazy => lazy.Value))
                {
                    provider.ItemsChanged += Provider_ItemsChanged;
                }
            }

            MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
            {
                var tags = ReadLibraryTags(mediaLibrary.Entities);
                lock (syncRoot)
                {
                    libraryTags = tags;
                }

                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The flag is cleared only when the dispatcher runs this action, so a Load
                    // call made between the swap and this point still returns early.
                    isLoading = false;
                    IsLoaded = true;
                    Loaded?.Invoke(this, EventArgs.Empty);
                }));
            });
        }

        private static List<ITagItem> ReadLibraryTags(Entities entities)
        {
            var userTypes = new long[] { (long)TagTypeValue.UserTag, (long)TagTypeValue.UserPhotoTag, (long)TagTypeValue.UserVideoTag };
            var sceneTypes = new long[] { (long)TagTypeValue.PhotoSceneTag, (long)TagTypeValue.VideoSceneTag };
            // Keeps the three user tag types and the two scene tag types.
            var tags = entities.Tag.Where(tag => userTypes.Contains(tag.TagType) || sceneTypes.Contains(tag.TagType)).ToList();
            var tagKeys = tags.Select(tag => tag.PKTag).ToList();
            // One query fetches every link for these tags, materializes it, and groups it into a
            // lookup by tag key. A tag with no files gets an empty sequence from the lookup, which
            // gives it an Occurrence of 0.
            var files = entities.FileTag.Where(fileTag => tagKeys.Contains(fileTag.FKTag))
                .Select(fileTag => new { fileTag.FKTag, fileTag.FKFile })
                .ToList()
                .ToLookup(fileTag => fileTag.FKTag, fileTag => fileTag.FKFile);

            // Scene types become SceneTag and all others NormalTag; SubKind keeps the raw TagType
            // as an int.
            return tags.Select(tag => (ITagItem)new LibraryTagItem(
                    tag.TagName,
                    tag.PKTag,
                    sceneTypes.Contains(tag.TagType) ? TagKind.SceneTag : TagKind.NormalTag,
                    (int)tag.TagType,
                    files[tag.PKTag].ToList()))
                .ToList();
        }

        /// <summary>
        /// Used only when a LibraryTagItem is reset, to reread one tag's files.
        /// </summary>
        private static IList<long> ReadRelatedFiles(Entities entities, long tagKey)
        {
            return entities.FileTag.Where(fileTag => fileTag.FKTag == tagKey).Select(fileTag => fileTag.FKFile).ToList();
        }

        private void Provider_ItemsChanged(object sender, TagItemsChangedEventArgs e)
        {
            // Before the first read finishes, provider changes are ignored, because that read's
            // own Loaded event will cover them.
            if (IsLoaded)
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => Loaded?.Invoke(this, EventArgs.Empty)));
            }
        }

        /// <summary>
        /// A tag of the library with the files it is on (read again from the library on a reset).
        /// </summary>
        private sealed class LibraryTagItem : ITagItem
        {
            private IList<long> relatedFiles;

            public LibraryTagItem(string title, long entityKey, TagKind kind, int subKind, IList<long> relatedFiles)
            {
                Title = title;
                EntityKey = entityKey;
                Kind = kind;
                SubKind = subKind;
                this.relatedFiles = relatedFiles;
            }

            public string Title { get; private set; }

            public long EntityKey { get; private set; }

            public TagKind Kind { get; private set; }

            public int SubKind { get; private set; }

            public int Occurrence
            {
                // Counts the files known now; the count stays as read until
                // RetrieveRelatedFiles(true) replaces the list.
                get { return relatedFiles.Count; }
            }

            public bool IsRelatedFilesChanged
            {
                get { return false; }
            }

            public IEnumerable<long> RelatedFiles
            {
                get { return relatedFiles; }
            }

            public IEnumerable<long> RetrieveRelatedFiles(bool isReset)
            {
                if (isReset)
                {
                    // A reset rereads the files synchronously through the library's Invoke and
                    // replaces the stored list.
                    relatedFiles = MediaLibraries.LocalLibrary.Invoke(mediaLibrary => ReadRelatedFiles(mediaLibrary.Entities, EntityKey));
                }

                return relatedFiles;
            }
        }
    }
}
