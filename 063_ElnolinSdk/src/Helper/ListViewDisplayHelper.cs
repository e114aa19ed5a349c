/*
 * Tracks the library item view models currently shown in list views and fills in their person and
 * tag strings from item-info inspectors on a dedicated background dispatcher thread. Class-wide
 * Loaded handlers attach a disposable hook to each ListBox, each detail-mode GroupingListBox and
 * each SDK list, and dispose it on Unloaded. AddItems and RemoveItems keep a per-instance
 * reference count on the UI thread and schedule one coalesced refresh. The refresh hands a
 * snapshot to the worker dispatcher, which copies strings from a cache keyed by file key or caches
 * new items and runs the face and tag inspectors on them. Inspector change events, plugin loading
 * completion and local library deletions all update the cache and the rendered items on that same
 * worker dispatcher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library.Extensions;
using Ellemex.Library.Helper;
using Ellemex.License;
using Elnolin.Sdk.GroupingList;
using Elnolin.Sdk.List;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Hooks the list views of the application when they are loaded, keeps track of the library items that are currently rendered
    /// and updates their person and tag information in the background using the registered <see cref="ItemInfoInspector"/> instances.
    /// </summary>
    public class ListViewDisplayHelper
    {

        #region  Instance

        /// <summary>
        /// Created once by the static constructor; the private constructor keeps this the only
        /// instance.
        /// </summary>
        static readonly ListViewDisplayHelper instance;
        /// <summary>
        /// Gets the shared <see cref="ListViewDisplayHelper"/> instance.
        /// </summary>
        public static ListViewDisplayHelper Instance
        {
            get { return instance; }
        }
        static ListViewDisplayHelper()
        {
            instance = new ListViewDisplayHelper();
        }
        ListViewDisplayHelper()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes this SDK helper instance. This method should be called only once during the Application loading.
        /// </summary>
        public void Initialize()
        {
            // A second call returns early, so the class handlers, the event subscriptions and the
            // tag inspector entries are not added twice.
            if (isInitiliaze)
            {
                return;
            }

            isInitiliaze = true;

            // Class handlers run for every instance of these control types that raises Loaded
            // anywhere in the application, not only for controls created after this call.
            EventManager.RegisterClassHandler(typeof(System.Windows.Controls.ListBox), FrameworkElement.LoadedEvent, new RoutedEventHandler(ListBox_LoadedEvent));
            EventManager.RegisterClassHandler(typeof(GroupingListBox), FrameworkElement.LoadedEvent, new RoutedEventHandler(GroupingListBox_LoadedEvent));
            EventManager.RegisterClassHandler(typeof(Elnolin.Sdk.List.ListBox), FrameworkElement.LoadedEvent, new RoutedEventHandler(SdkList_LoadedEvent));

            // Without an IAppPluginsLoading export, OnPluginsLoadingCompleted is never called, so
            // no faces inspector is set up and person strings are not filled.
            var pluginState = CompositionHelper.Default.Container.GetExportedValueOrDefault<IAppPluginsLoading>();
            if (pluginState != null)
            {
                // If plugins have already finished loading, the faces inspector is resolved now;
                // otherwise the lookup waits for the completion event.
                if (pluginState.IsPluginsLoadingCompleted)
                {
                    OnPluginsLoadingCompleted();
                }
                else
                {
                    pluginState.PluginsLoadingCompleted += pluginsLoading_PluginsLoadingCompleted;
                }
            }

            // Deleted files are reported here so their cache entries can be dropped.
            Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.FilesChanged += LocalLibrary_FilesChanged;

            // The tags inspector is resolved separately for each photo kind, so that both kinds
            // can be served by one inspector or by different inspectors.
            var tagInspector = GetItemInfoInspector("Tags", MediaKind.Photo_Rapid);
            var tagInspector2 = GetItemInfoInspector("Tags", MediaKind.Photo);

            // For example, inspector A for Photo and B for Photo_Rapid gives the entries (Photo,
            // A) and (Photo_Rapid, B), and UpdateTagInternal filters items by kind for each. If
            // both resolve to A, the single entry (None, A) covers every item. If both are null,
            // nothing is added and tags are never inspected.
            if (tagInspector2 != tagInspector)
            {
                if (tagInspector2 != null)
                {
                    mediaItemsTagInspectors.Add(new KeyValuePair<MediaKind, ItemInfoInspector>(MediaKind.Photo, tagInspector2));
                    tagInspector2.ItemInfoChanged += tagInspector_ItemInfoChanged;
                }

                if (tagInspector != null)
                {
                    mediaItemsTagInspectors.Add(new KeyValuePair<MediaKind, ItemInfoInspector>(MediaKind.Photo_Rapid, tagInspector));
                    tagInspector.ItemInfoChanged += tagInspector_ItemInfoChanged;
                }
            }
            else
            {
                if (tagInspector != null)
                {
                    mediaItemsTagInspectors.Add(new KeyValuePair<MediaKind, ItemInfoInspector>(MediaKind.None, tagInspector));
                    tagInspector.ItemInfoChanged += tagInspector_ItemInfoChanged;
                }
            }
        }

        /// <summary>
        /// Uninitializes this SDK helper instance. This method should be called only once during the Application exiting.
        /// </summary>
        public void Uninitialize()
        {
            // Does nothing unless Initialize ran; the class handlers registered there stay in
            // place.
            if (!isInitiliaze)
            {
                return;
            }

            isInitiliaze = false;
            Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.FilesChanged -= LocalLibrary_FilesChanged;

            var pluginState = CompositionHelper.Default.Container.GetExportedValueOrDefault<IAppPluginsLoading>();
            if (pluginState != null)
            {
                pluginState.PluginsLoadingCompleted -= pluginsLoading_PluginsLoadingCompleted;
            }

            // The faces inspector is only set once plugins have loaded and face recognition is
            // available, so it may still be null here.
            if (facesInfoInspector != null)
            {
                facesInfoInspector.ItemInfoChanged -= facesInfoInspector_ItemInfoChanged;
                facesInfoInspector = null;
            }

            // Each tags inspector is unsubscribed before the list is cleared so it no longer calls
            // back into this instance.
            foreach (var inspectorKv in mediaItemsTagInspectors)
            {
                inspectorKv.Value.ItemInfoChanged -= tagInspector_ItemInfoChanged;
            }

            mediaItemsTagInspectors.Clear();
        }

        void pluginsLoading_PluginsLoadingCompleted(object sender, EventArgs e)
        {
            OnPluginsLoadingCompleted();
        }

        /// <summary>
        /// Increases the reference count of the specified library items by 
        /// 1. Call this method when any library item is added to the list views. 
        /// This method invokes inspector to get the additional information.
        /// </summary>
        /// <param name="items">Library items.</param>
        internal void AddItems(IEnumerable<LibraryItemViewModel> items)
        {
            // A null argument throws, while an empty sequence returns without scheduling a
            // refresh.
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            if (!items.Any())
            {
                return;
            }

            // Throws when called off the UI thread; the reference dictionary is only touched on
            // that thread, which is why no lock is used.
            Application.Current.Dispatcher.VerifyAccess();
            // The dictionary compares by reference, so adding [a, a, b] gives a → 2 and b → 1, and
            // a second view model for the same file is counted separately.
            foreach (LibraryItemViewModel item in items)
            {
                if (renderingItemsReferenceDict.ContainsKey(item))
                {
                    renderingItemsReferenceDict[item]++;
                }
                else
                {
                    renderingItemsReferenceDict.Add(item, 1);
                }
            }

            // A refresh is scheduled even if every item was already counted.
            BeginInvalid();
        }

        /// <summary>
        /// Decreases the reference count of the specified library items by 
        /// 1.Call this method when any library item is removed on the list views.
        /// </summary>
        /// <param name="items">Library items.</param>
        internal void RemoveItems(IEnumerable<LibraryItemViewModel> items)
        {
            // Same argument rules and UI-thread requirement as AddItems.
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            if (!items.Any())
            {
                return;
            }

            Application.Current.Dispatcher.VerifyAccess();

            if (renderingItemsReferenceDict.Any())
            {
                foreach (LibraryItemViewModel item in items)
                {
                    // Items that were never added are ignored, so an extra remove cannot drive a
                    // count below zero. For example, with a → 2, two removals of a delete its key.
                    if (renderingItemsReferenceDict.ContainsKey(item))
                    {
                        var refCount = --renderingItemsReferenceDict[item];
                        if (refCount == 0)//put this DONOT change, We CANNOT sure the item will not be added again 
                        {
                            renderingItemsReferenceDict.Remove(item);
                        }
                    }
                }
            }

            // The refresh runs even when nothing changed; it then works from the remaining keys.
            BeginInvalid();
        }

        /// <summary>
        /// Created lazily on first use. The caller blocks until the new thread has stored its
        /// dispatcher, so the getter never returns null after creation.
        /// </summary>
        Dispatcher WorkerDispatcher
        {
            get
            {
                if (workerDispatcher == null)
                {
                    // The wait handle is disposed only after WaitOne returns, which happens after
                    // the thread has called Set.
                    using (var waitEvent = new EventWaitHandle(initialState: false, mode: EventResetMode.AutoReset))
                    {
                        //It MUST be the sync call and wait until it finish its queueing
                        new System.Threading.Thread(() =>
                        {
                            workerDispatcher = Dispatcher.CurrentDispatcher;
                            waitEvent.Set();
                            // The Exit handler is attached through the UI dispatcher. It clears
                            // the field before shutting the loop down at idle priority, so any
                            // access after exit would start a new thread.
                            Application.Current.Dispatcher.BeginInvoke(new System.Action(() => { Application.Current.Exit += (sender, e) => { var d = workerDispatcher; workerDispatcher = null; d.BeginInvokeShutdown(DispatcherPriority.ApplicationIdle); }; }));
                            // Blocks this thread, processing queued work until the shutdown above.
                            // IsBackground means the thread does not keep the process alive.
                            Dispatcher.Run();
                        })
                        {
                            IsBackground = true,
                        }.Start();

                        waitEvent.WaitOne();
                    }
                }

                return workerDispatcher;
            }
        }

        /// <summary>
        /// Coalesces refreshes: while one is queued on the UI dispatcher, further Add and Remove
        /// calls only change the counts and are picked up by that queued callback.
        /// </summary>
        void BeginInvalid()
        {
            if (isInvalid)
            {
                return;
            }

            isInvalid = true;
            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                // The flag is cleared before the snapshot, so any change made after this point
                // queues another refresh.
                isInvalid = false;
                // The key snapshot is taken on the UI thread because that is the only thread that
                // changes the dictionary. When nothing remains, the worker is not called and
                // renderingItems keeps its last contents.
                toRenderingItems = renderingItemsReferenceDict.Keys.ToList();
                if (toRenderingItems.Any())
                {
                    WorkerDispatcher.BeginInvoke(new System.Action(() =>
                    {
                        // The worker keeps its own copy, which the tag and face refresh paths
                        // later read on this thread.
                        renderingItems = toRenderingItems.ToList();
                        // Rendered items whose file key is already cached copy strings from the
                        // cached view model; the rest still need inspection. Example: rendering
                        // a(key 5), b(key 5, another instance) and c(key 7) with 5 cached gives a
                        // and b copied strings and c inspected.
                        var toCacheRenderingItems = renderingItems.Where(item => !cachedUpdateItems.Keys.Contains(item.FileKey)).ToList();
                        var toUpdateViewModelFromCacheItems = renderingItems.Except(toCacheRenderingItems);
                        foreach (var renderingItem in toUpdateViewModelFromCacheItems)
                        {
                            var updateItem = cachedUpdateItems[renderingItem.FileKey];
                            // Nothing is copied when the rendered item is itself the cached
                            // instance.
                            if (renderingItem != updateItem)
                            {
                                renderingItem.PersonString = updateItem.PersonString;
                                renderingItem.TagString = updateItem.TagString;
                            }
                        }

                        if (toCacheRenderingItems.Any())
                        {
                            // Dictionary.Add throws on an existing key, so repeated entries are
                            // filtered with the comparer before caching.
                            foreach (var cacheItem in toCacheRenderingItems.Distinct(LibraryItemViewModelEqualityComparer.Instance))
                            {
                                //push back to cache dictionary agian for the removed rendering items
                                cachedUpdateItems.Add(cacheItem.FileKey, cacheItem);
                            }

                            // Inspection covers the full unfiltered list, so every rendered
                            // instance gets its own strings. The faces step does nothing while
                            // facesInfoInspector is null.
                            UpdateFacesInternal(toCacheRenderingItems, facesInfoInspector);
                            UpdateTagInternal(toCacheRenderingItems);
                        }
                    }));
                }
            }));
        }
        void GroupingListBox_LoadedEvent(object sender, RoutedEventArgs e)
        {
            var groupingListBox = sender as GroupingListBox;
            // Only grouping lists in Detail display mode are hooked; in other modes neither a hook
            // nor an Unloaded handler is added.
            if (groupingListBox.DisplayMode == MediaItemDisplayMode.Detail)
            {
                // The control is stored with its hook so the Unloaded handler can find and dispose
                // the right hook.
                virtualizingPanelList.Add(new KeyValuePair<object, IDisposable>(sender, new GroupingListBoxHook(groupingListBox)));
                groupingListBox.Unloaded += FrameworkElement_Unloaded;
            }
        }

        void ListBox_LoadedEvent(object sender, RoutedEventArgs e)
        {
            var listBox = sender as System.Windows.Controls.ListBox;
            virtualizingPanelList.Add(new KeyValuePair<object, IDisposable>(sender, new ListBoxHook(listBox)));
            listBox.Unloaded += FrameworkElement_Unloaded;
        }

        void SdkList_LoadedEvent(object sender, RoutedEventArgs e)
        {
            var sdkList = sender as Elnolin.Sdk.List.ListBox;
            virtualizingPanelList.Add(new KeyValuePair<object, IDisposable>(sender, new SdkListHook(sdkList)));
            sdkList.Unloaded += FrameworkElement_Unloaded;
        }

        void FrameworkElement_Unloaded(object sender, RoutedEventArgs e)
        {
            // When no pair matches, FirstOrDefault returns a default pair with a null key, so the
            // cast below yields null and nothing is disposed.
            var virtualizingItemPair = virtualizingPanelList.FirstOrDefault(panel => panel.Key == sender);
            var frameworkElement = virtualizingItemPair.Key as FrameworkElement;
            if (frameworkElement != null)
            {
                // The Unloaded handler is detached, the hook disposed and the pair removed, so a
                // later Loaded adds a fresh hook.
                frameworkElement.Unloaded -= FrameworkElement_Unloaded;
                virtualizingItemPair.Value.Dispose();
                virtualizingPanelList.Remove(virtualizingItemPair);
            }
        }

        void OnPluginsLoadingCompleted()
        {
            // The faces inspector is only resolved when the license check passes; otherwise
            // facesInfoInspector stays null and person strings are never set.
            if (IsFaceRecognitionAvailable)
            {
                var itemInfoInspector = GetItemInfoInspector("Faces", MediaKind.Photo);

                if (itemInfoInspector != null)
                {
                    facesInfoInspector = itemInfoInspector;
                    facesInfoInspector.ItemInfoChanged += facesInfoInspector_ItemInfoChanged;
                    // Items cached before the plugins finished loading have no person strings yet,
                    // so cached photos are inspected now in chunks.
                    WorkerDispatcher.BeginInvoke(new System.Action(() =>
                        {
                            var cacheList = cachedUpdateItems.Values.Where(item => item.MediaKind == MediaKind.Photo || item.MediaKind == MediaKind.Photo_Rapid).ToList();
                            if (cacheList.Any())
                            {
                                ProcessItemsInChunk(
                                    cacheList,
                                    (chunkItems) =>
                                    {
                                        UpdateFacesInternal(chunkItems, itemInfoInspector);
                                    },
                                    () =>
                                    {
                                        // After the last chunk, other rendered instances that
                                        // share a file key with a cached item receive its person
                                        // string.
                                        Instance.RefreshFaces(cacheList);
                                    });
                            }
                        }));
                }
            }
        }

        void facesInfoInspector_ItemInfoChanged(object sender, ItemInfoChangedEventArgs e)
        {
            // Only the extended event arguments carry the modified file keys, so other arguments
            // are ignored.
            var eEx = e as ItemInfoChangedExEventArgs;
            if (eEx == null)
            {
                return;
            }

            var item = e.MediaInfoField;
            if (item == "Faces")
            {
                WorkerDispatcher.BeginInvoke(new System.Action(() =>
                    {
                        // Keeps the cached view models whose key appears in ModifiedItems, by
                        // pairing every modified key with every cache entry, so the cost grows
                        // with both counts.
                        var cacheList = eEx.ModifiedItems.SelectMany(modifiedItem => cachedUpdateItems, (modifiedItem, item_) => new { modifiedItem, item = item_ }).Where(a => a.modifiedItem == a.item.Key).Select(a => a.item.Value).ToList();
                        if (cacheList.Any())
                        {
                            // The inspector is read once here, and every chunk in the chain uses
                            // that same instance.
                            var inspector = facesInfoInspector;
                            ProcessItemsInChunk(
                                cacheList,
                                (chunkItems) =>
                                {
                                    UpdateFacesInternal(chunkItems, inspector);
                                },
                                () =>
                                {
                                    Instance.RefreshFaces(cacheList);
                                });
                        }
                    }));
            }
        }

        void tagInspector_ItemInfoChanged(object sender, ItemInfoChangedEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            // Only changes to the Tags field are handled here.
            if (e.MediaInfoField != "Tags")
            {
                return;
            }

            WorkerDispatcher.BeginInvoke(new System.Action(() =>
                {
                    // An empty cache means nothing rendered has been inspected yet, so the event
                    // is dropped, including a global change.
                    if (!cachedUpdateItems.Any())
                    {
                        return;
                    }

                    var tagInfoExArgs = e as TagItemInfoChangedEventArgs;
                    if (tagInfoExArgs == null)
                    {
                        return;
                    }

                    // On a global change the cache is rebuilt from the items currently rendered.
                    // Entries for items no longer shown are dropped, and cached photos are
                    // inspected again in chunks.
                    if (tagInfoExArgs.Changed == TagItemInfoChanged.GlobalChanged)
                    {
                        cachedUpdateItems = renderingItems.Distinct(LibraryItemViewModelEqualityComparer.Instance).ToDictionary(item => item.FileKey);

                        var cacheList = cachedUpdateItems.Values.Where(item => item.MediaKind == MediaKind.Photo || item.MediaKind == MediaKind.Photo_Rapid).ToList();
                        ProcessItemsInChunk(
                            cacheList,
                            (chunkItems) =>
                            {
                                UpdateTagInternal(chunkItems);
                            },
                            () =>
                            {
                                // After all chunks finish, the new tag strings are copied to other
                                // rendered instances with the same file key.
                                Instance.RefreshTags(cacheList);
                            });
                    }
                    else
                    {
                        var sw = new Stopwatch();
                        sw.Start();
                        // The keys and names are copied once because the projections below pair
                        // them with every rendered and cached item.
                        var fileKeys = tagInfoExArgs.FileKeys.ToList();
                        var tagNames = tagInfoExArgs.TagNames.ToList();

                        // Pairs every rendered item with every changed key and keeps the matches;
                        // cached entries are matched the same way.
                        var toRenderingItems = renderingItems.SelectMany(rendingItem => fileKeys, (rendingItem, fileKey) => new { rendingItem, fileKey = fileKey }).Where(a => a.rendingItem.FileKey == a.fileKey).Select(a => a.rendingItem).ToList();
                        var toUpdateItems = cachedUpdateItems.SelectMany(cacheItem => fileKeys, (cacheItem, fileKey) => new { cacheItem, fileKey = fileKey }).Where(a => a.cacheItem.Key == a.fileKey).Select(a => a.cacheItem).ToList();
                        sw.Stop();
                        Trace.TraceInformation("it takes " + sw.ElapsedMilliseconds + "ms to update tags when tags is changed(1)!!!!!changed files count:" + fileKeys.Count() + " tags count:" + tagNames.Count());

                        // Start resumes without a reset, so the second trace reports the total
                        // time of both phases.
                        sw.Start();
                        // Existing tag strings are split on this separator, and RemoveEmptyEntries
                        // drops blank pieces.
                        var charater = new string[] { "; " };
                        if (tagInfoExArgs.Changed == TagItemInfoChanged.AddedToFile)
                        {
                            foreach (var renderingItem in toRenderingItems)
                            {
                                // Existing text is merged with the changed names; an empty tag
                                // string takes the changed names directly.
                                if (!string.IsNullOrEmpty(renderingItem.TagString))
                                {
                                    // Example: "a; b" splits to [a, b]; adding [b, c] yields the
                                    // distinct names [a, b, c] before ConcatStrings joins them.
                                    var existTags = renderingItem.TagString.Split(charater, StringSplitOptions.RemoveEmptyEntries);
                                    renderingItem.TagString = existTags.Concat(tagNames).Distinct().ConcatStrings();
                                }
                                else
                                {
                                    renderingItem.TagString = tagNames.Distinct().ConcatStrings();
                                }
                            }

                            foreach (var cacheItem in toUpdateItems)
                            {
                                if (!string.IsNullOrEmpty(cacheItem.Value.TagString))
                                {
                                    var existTags = cacheItem.Value.TagString.Split(charater, StringSplitOptions.RemoveEmptyEntries);
                                    cacheItem.Value.TagString = existTags.Concat(tagNames).Distinct().ConcatStrings();
                                }
                                else
                                {
                                    cacheItem.Value.TagString = tagNames.Distinct().ConcatStrings();
                                }
                            }
                        }
                        else
                        {
                            // For removal, "a; b" with [b] removed yields [a]. Items with an empty
                            // tag string are left unchanged.
                            foreach (var renderingItem in toRenderingItems)
                            {
                                if (!string.IsNullOrEmpty(renderingItem.TagString))
                                {
                                    var existTags = renderingItem.TagString.Split(charater, StringSplitOptions.RemoveEmptyEntries);
                                    renderingItem.TagString = existTags.Except(tagNames).Distinct().ConcatStrings();
                                }
                            }

                            foreach (var cacheItem in toUpdateItems)
                            {
                                if (!string.IsNullOrEmpty(cacheItem.Value.TagString))
                                {
                                    var existTags = cacheItem.Value.TagString.Split(charater, StringSplitOptions.RemoveEmptyEntries);
                                    cacheItem.Value.TagString = existTags.Except(tagNames).Distinct().ConcatStrings();
                                }
                            }
                        }

                        sw.Stop();
                        Trace.TraceInformation("it takes " + sw.ElapsedMilliseconds + "ms to update tags when tags is changed(2)!!!!!changed files count:" + fileKeys.Count() + " tags count:" + tagNames.Count());
                    }
                }));
        }

        void LocalLibrary_FilesChanged(object sender, MediaLibraryFilesChangedEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            // Deleted file keys are collected on the calling thread and then removed from the
            // cache on the worker thread.
            var deleteFiles = e.Deleted.Select(file => file.PKFile).ToList();

            WorkerDispatcher.BeginInvoke(new System.Action(() =>
                {
                    if (cachedUpdateItems.Any())
                    {
                        foreach (var deleteFile in deleteFiles)
                        {
                            // Removing a key that is not cached has no effect.
                            cachedUpdateItems.Remove(deleteFile);
                        }
                    }
                }));
        }

        /// <summary>
        /// Gets whether face recognition is available.
        /// </summary>
        public static bool IsFaceRecognitionAvailable
        {
            get
            {
                // Evaluated on every access through LicenseHelper; nothing is cached here.
                return LicenseHelper.GetLimitation((LicenseLimitationId)0x1a4, GetLimitation_Flag.GetLimitation_Flag_License_NotPersonalMode);
            }
        }

        static void UpdateFacesInternal(IEnumerable<LibraryItemViewModel> items, ItemInfoInspector itemInspector)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            // A null inspector makes this a no-op, which is the normal case before plugins load or
            // without face recognition.
            if (itemInspector == null)
            {
                return;
            }

            itemInspector.InspectItem(items, (i, allKnownNamesOnPhoto) =>
            {
                var viewModel = i as LibraryItemViewModel;
                if (viewModel == null)
                {
                    return;
                }

                // Repeated names are removed before joining, and the result replaces the whole
                // person string. Items that are not LibraryItemViewModel are skipped.
                viewModel.PersonString = allKnownNamesOnPhoto.Distinct().ConcatStrings();
            });
        }

        static void UpdateTagInternal(IEnumerable<LibraryItemViewModel> items, ItemInfoInspector tagInfoInspector)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            // Unlike the faces update, a missing inspector throws here, so callers pass only
            // inspectors taken from the tag inspector list.
            if (tagInfoInspector == null)
            {
                throw new ArgumentNullException("tagInfoInspector");
            }

            if (!items.Any())
            {
                return;
            }

            tagInfoInspector.InspectItem(items, (i, tags) =>
            {
                var viewModel = i as LibraryItemViewModel;
                if (viewModel == null)
                {
                    return;
                }

                // The tags are joined as given, with no de-duplication, and the result replaces
                // the whole tag string.
                viewModel.TagString = tags.ConcatStrings();
            });
        }

        static void UpdateTagInternal(IEnumerable<LibraryItemViewModel> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            // Iterates over a copy of the inspector list. With no inspectors, tags are left as
            // they are.
            var inspectors = Instance.mediaItemsTagInspectors.ToList();
            if (!inspectors.Any())
            {
                return;
            }

            foreach (var tagInspector in inspectors)
            {
                // A None entry covers every item; kind-specific entries only receive items of
                // their own media kind.
                if (tagInspector.Key == MediaKind.None)
                {
                    UpdateTagInternal(items, tagInspector.Value);
                }
                else
                {
                    UpdateTagInternal(items.Where(item => item.MediaKind == tagInspector.Key), tagInspector.Value);
                }
            }
        }


        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        static ItemInfoInspector GetItemInfoInspector(string itemInfoGroup, MediaKind mediaKind)
        {
            try
            {
                var allItemInfoInspectors = CompositionHelper.Default.Container.GetExports<ItemInfoInspector, Elnolin.Sdk.Attributes.IMultipleExportItemInfoInspectorMetadata>(itemInfoGroup).Where(lazyItemInfoInspector => lazyItemInfoInspector.Metadata.MediaKind.Contains(mediaKind))
                                                                       .Select(lazyItemInfoInspector => lazyItemInfoInspector.Value);
                // An inspector marked IsSpecifiedInspector wins, then the first
                // IsPreferentialInspector, then the first export. Example: exports A,
                // B(preferential) and C(specified) give C.
                var specifiedInspector = allItemInfoInspectors.Where(item => item.IsSpecifiedInspector).FirstOrDefault();//the most important
                var itemInfoInspector = specifiedInspector ?? allItemInfoInspectors.Where(item => item.IsPreferentialInspector).FirstOrDefault() ?? allItemInfoInspectors.FirstOrDefault();
                if (itemInfoInspector != null)
                {
                    // An ignored choice returns null rather than falling back to the next
                    // candidate. Example: A(ignored) and B with neither specified nor preferential
                    // gives null.
                    if (itemInfoInspector.IsIgnoredInspector)
                    {
                        return null;
                    }

                    itemInfoInspector.GetExtraDataFromViewModel();
                }

                return itemInfoInspector;
            }
            catch (Exception exception)
            {
                // Any failure while resolving or preparing the inspector is logged, and null is
                // returned.
                MHStackTrace.Instance.TraceMessage(exception.Message);
            }

            return null;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        static void ProcessItemsInChunk(IEnumerable<LibraryItemViewModel> allItems, System.Action<IEnumerable<LibraryItemViewModel>> chunkAction, System.Action finishedAction)
        {
            if (allItems == null)
            {
                throw new ArgumentNullException("allItems");
            }

            if (chunkAction == null)
            {
                throw new ArgumentNullException("chunkAction");
            }

            // Once the application is closing, nothing more is scheduled and finishedAction is not
            // called.
            if (SimpleTaskThreadPool.IsApplicationClosing)
            {
                return;
            }

            // Each chunk goes through the UI dispatcher and then a pool work item; the catch
            // covers only the queueing, not the work itself.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                try
                {
                    SimpleTaskThreadPool.QueueUserWorkItem(
                        () =>
                        {
                            var chunkItems = allItems.Take(chunkSize);
                            // A chunk shorter than 200 leaves nextChunkItems null. Example: 450
                            // items run as 200, 200 and 50, and then finishedAction runs.
                            var nextChunkItems = chunkItems.Count() == chunkSize ? allItems.Skip(chunkSize) : null;
                            chunkAction(chunkItems);
                            if (nextChunkItems.IsNullOrEmpty())
                            {
                                System.Action fa = finishedAction;
                                if (fa != null)
                                {
                                    fa();
                                }
                            }
                            else
                            {
                                // The remainder is scheduled only after this chunk's action has
                                // returned, so chunks run one after another and never in parallel.
                                ProcessItemsInChunk(nextChunkItems, chunkAction, finishedAction);
                            }
                        });
                }
                catch (Exception exception)
                {
                    MHStackTrace.Instance.Trace(exception);
                }
            }));
        }

        /// <summary>
        /// Called from a pool thread when a chunk chain finishes; the copying itself is queued onto
        /// the worker dispatcher with the other cache work.
        /// </summary>
        void RefreshFaces(IEnumerable<LibraryItemViewModel> updatedItems)
        {
            if (updatedItems == null)
            {
                throw new ArgumentNullException("updatedItems");
            }

            WorkerDispatcher.BeginInvoke(new System.Action(() =>
                {
                    // Pairs every rendered item with every updated item and copies the person
                    // string where the file keys match but the instances differ.
                    foreach (var itemPair in
                            from rendingItem in renderingItems
                            from updateItem in updatedItems
                            where rendingItem.FileKey == updateItem.FileKey && rendingItem != updateItem
                            select new { RendingItem = rendingItem, UpdateItem = updateItem })
                    {
                        itemPair.RendingItem.PersonString = itemPair.UpdateItem.PersonString;
                    }
                }));
        }

        void RefreshTags(IEnumerable<LibraryItemViewModel> updatedItems)
        {
            if (updatedItems == null)
            {
                throw new ArgumentNullException("updatedItems");
            }

            WorkerDispatcher.BeginInvoke(new System.Action(() =>
                {
                    foreach (var itemPair in
                                from rendingItem in renderingItems
                                from updateItem in updatedItems
                                where rendingItem.FileKey == updateItem.FileKey && rendingItem != updateItem
                                select new { RendingItem = rendingItem, UpdateItem = updateItem })
                    {
                        // Same pairing as RefreshFaces, copying the tag string instead.
                        itemPair.RendingItem.TagString = itemPair.UpdateItem.TagString;
                    }
                }));
        }
        /// <summary>
        /// Set after plugin loading when face recognition is available; while null, person strings
        /// are not filled.
        /// </summary>
        ItemInfoInspector facesInfoInspector;
        /// <summary>
        /// Tag inspectors paired with the media kind they serve, where None means every kind; read
        /// from the worker and pool threads through copies.
        /// </summary>
        List<KeyValuePair<MediaKind, ItemInfoInspector>> mediaItemsTagInspectors = new List<KeyValuePair<MediaKind, ItemInfoInspector>>();
        /// <summary>
        /// The worker thread's copy of the last rendered snapshot, read by the tag and face refresh
        /// paths.
        /// </summary>
        List<LibraryItemViewModel> renderingItems = new List<LibraryItemViewModel>();
        /// <summary>
        /// The snapshot taken on the UI thread and handed to the worker.
        /// </summary>
        List<LibraryItemViewModel> toRenderingItems = new List<LibraryItemViewModel>();
        /// <summary>
        /// Reference counts of rendered view models, compared by reference and only used on the UI
        /// thread.
        /// </summary>
        Dictionary<LibraryItemViewModel, int> renderingItemsReferenceDict = new Dictionary<LibraryItemViewModel, int>(LibraryItemViewModelReferenceEqualsEqualityComparer.Instance);
        /// <summary>
        /// Maps a file key to the view model whose strings are copied to the other rendered
        /// instances of that file; used on the worker thread.
        /// </summary>
        Dictionary<long, LibraryItemViewModel> cachedUpdateItems = new Dictionary<long, LibraryItemViewModel>();
        /// <summary>
        /// Each hooked control paired with its hook, kept until the control's Unloaded event.
        /// </summary>
        List<KeyValuePair<object, IDisposable>> virtualizingPanelList = new List<KeyValuePair<object, IDisposable>>();

        /// <summary>
        /// Number of items handed to an inspector per chained work item in ProcessItemsInChunk.
        /// </summary>
        const int chunkSize = 200;
        bool isInitiliaze;
        /// <summary>
        /// True while a refresh is queued on the UI dispatcher.
        /// </summary>
        bool isInvalid;
        /// <summary>
        /// Set by the worker thread itself and cleared on application exit.
        /// </summary>
        Dispatcher workerDispatcher;
        #endregion
    }
}
