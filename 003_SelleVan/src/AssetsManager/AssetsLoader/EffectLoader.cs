/*
 * Builds the video-effect catalogue on a background thread from two sources: the editing engine's
 * plugin categories and XML group files under the effects config folder. LoadAsync starts a
 * BackgroundWorker. Its DoWork first walks the engine's category tree, then the config folders,
 * and turns each entry into an EffectAsset or SpecialEffect. It pushes each one onto the UI thread
 * with a synchronous Dispatcher.Invoke. On the UI thread, AddEffectToGroup fills in category
 * names, finds the advanced-mode category and inserts the effect into its sorted group and into
 * the All group. When the worker ends, LoadCompleted is raised on the UI thread and the worker's
 * handlers are removed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using SelleVan.AssetsManager.Frame;
using SelleVan.Assets.Interface;
using SelleVan.Common;
using NEEPro;
using MotionTracker.MTResources;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace SelleVan.AssetsManager.AssetsLoader
{
    /// <summary>
    /// Effects loader bases on NEE and xml configure
    /// </summary>
    internal sealed class EffectLoader : ILoader
    {
        /// <summary>
        /// Formatted with a culture name, so "en-US" gives EffectCategories_en-US.xml;
        /// DefaultLocalizationFile is tried when that file is absent.
        /// </summary>
        private const string LocalizationFileFormat = "EffectCategories_{0}.xml";
        private const string DefaultLocalizationFile = "EffectCategories.xml";
        /// <summary>
        /// Maps a text id to its localized string; MakeLocalizationDictionary fills it with Add,
        /// which throws on a repeated key, and GetLocalizationString reads it.
        /// </summary>
        private Dictionary<string, string> _localizationDic = new Dictionary<string, string>();
        private const string AudioFadesGroupNameId = "EffectGroup.FadeInFadeOut";

        /// <summary>
        /// Encapsulate the cetegory properties
        /// </summary>
        private class WorkArgs
        {
            /// <summary>
            /// Carried as the UserState of a progress report; ProgressChanged ignores a UserState
            /// of any other type.
            /// </summary>
            public string groupName;
            public EffectAsset asset;

            /// <summary>
            /// Initializes a new instance of the <see cref="WorkArgs" /> class.
            /// </summary>
            /// <param name="groupName">Group Name</param>
            /// <param name="asset">Effect asset</param>
            public WorkArgs(string groupName, EffectAsset asset)
            {
                this.groupName = groupName;
                this.asset = asset;
            }
        }

        public event RunWorkerCompletedEventHandler LoadCompleted;

        /// <summary>
        /// Each call creates its own worker, so overlapping calls run independent scans that add
        /// into the same groups.
        /// </summary>
        public void LoadAsync()
        {
            var worker = new BackgroundWorker();
            // Assign the event handlers.
            worker.DoWork += DoWork;
            worker.RunWorkerCompleted += RunWorkerCompleted;
            worker.ProgressChanged += ProgressChanged;
            // Must be set before RunWorkerAsync, because ReportProgress throws
            // InvalidOperationException on a worker that does not report progress.
            worker.WorkerReportsProgress = true;
            // Start the worker thread.
            worker.RunWorkerAsync();
        }


        private void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Without a WPF application there is no dispatcher to post to, so the report is
            // dropped.
            if (Application.Current == null)
            {
                return;
            }
            // The insertion is queued with BeginInvoke and this handler does not wait for it,
            // unlike the synchronous Invoke used during the scan.
            WorkArgs args = e.UserState as WorkArgs;
            if (args != null)
            {
                //Post material to UI thread
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, 
                    (Action) (() =>
                    {
                        AddEffectToGroup(args.groupName, args.asset, CompareByName);
                    }));
            }
        }

        private void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // e carries the outcome: Result is true after a full scan, stays null when DoWork
            // returned early after logging an exception, and Error holds the
            // NVComInitFailedException thrown for any other failure. Returning here also leaves
            // all three handlers attached to the worker.
            if (Application.Current == null)
            {
                return;
            }
            if (LoadCompleted != null)
            {
                // The handler runs later on the UI thread, after this method has already unhooked
                // the worker.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    (Action) (() => LoadCompleted.Invoke(this, e)));
            }

            var worker = sender as BackgroundWorker;
            if (worker != null)
            {
                // Unsubscribing removes the worker's references to this loader once the load is
                // over.
                worker.DoWork -= DoWork;
                worker.ProgressChanged -= ProgressChanged;
                worker.RunWorkerCompleted -= RunWorkerCompleted;
            }
        }

        // enumerates all effects under EffectCategory
        private void EnumNeeCategory(IEffectCategory cat, BackgroundWorker worker, string groupName)
        {
            // Recursion is depth-first. A non-leaf passes its own Name as the group for its
            // children, so each leaf lands in the group named after its direct parent. A top-level
            // category that is itself a leaf gets the empty group name passed in from DoWork.
            if (cat.IsLeaf())
            {
                IEffectInfo info = cat.GetEffectInfo();
                if (info != null)
                {
                    var mediaType = MediaTypes.VideoEffect;
                    var assetName = info.Name;
                    // A null or malformed info.GUID throws here; DoWork's catch blocks handle it,
                    // which stops the whole scan.
                    var assetId = new Guid(info.GUID);
                    var eAsset = new EffectAsset(assetName, mediaType, assetId, true);

                    // Report to UI thread
                    if (Application.Current != null)
                    {
                        // Invoke blocks the worker until the UI thread has inserted the asset.
                        // Effects are therefore added one at a time in enumeration order, and the
                        // groups are touched only on the UI thread.
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                            (Action)(() =>
                            {
                                AddEffectToGroup(groupName, eAsset, CompareByName);
                            }));
                    }
                }
            }
            else
            {
                // ChildCount is unsigned, so a category with no children adds nothing.
                for (uint i = 0; i < cat.ChildCount; ++i)
                {
                    EnumNeeCategory(cat.GetChild(i), worker, cat.Name);
                }
            }
        }

        private void DoWork(object sender, DoWorkEventArgs args)
        {
            // Declared outside the try so the finally block can release whichever COM objects were
            // created before a failure.
            IEditingEngine pEngine = null;
            IEffectManager effectManager = null;

            try
            {
                BackgroundWorker worker = sender as BackgroundWorker;

                NVTrace.TraceOutput("Start to enum effects from NEE");

                // From NEE
                pEngine = new EditingEngineClass();
                effectManager = pEngine.GetEffectManager();
                if (effectManager != null)
                {   var cultureInfo = new CultureInfo((int)RegistryHelper.GetEllemexLanguageCode());
                    effectManager.LanguageID = (uint)cultureInfo.LCID;
                    // Plugins are loaded from the plugins folder under the application's base
                    // directory, after the language is set and before the categories are counted.
                    effectManager.LoadPlugins(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "plugins"));
                    uint nCategoryCount = effectManager.CategoryCount;
                    NVTrace.TraceOutput("CategoryCount in plugins: {0}", nCategoryCount);
                    for (uint i = 0; i < nCategoryCount; i++)
                    {
                        IEffectCategory pCategory = effectManager.GetCategory(i);
                        if (pCategory != null)
                        {
                            EnumNeeCategory(pCategory, worker, "");
                        }
                    }
                }

                NVTrace.TraceOutput("End to enum effects from NEE");

                // From Preference configuration
                string effectsConfigFolder = AppData.EffectsConfigFolder;
                NVTrace.TraceOutput("Start to enum effects in config folder: {0}", effectsConfigFolder);
                // The config layout is two directory levels deep, category then sub-category. Only
                // the first .xml file in each sub-category is read, and files lying directly in
                // the top two levels are ignored.
                if (Directory.Exists(effectsConfigFolder))
                {
                    foreach (string category in Directory.GetDirectories(effectsConfigFolder))
                    {
                        foreach (string subCategory in Directory.GetDirectories(category))
                        {
                            foreach (string file in Directory.GetFiles(subCategory))
                            {
                                // The extension is everything after the last dot, compared
                                // ignoring case: "Blur.XML" yields "XML" and matches. A name with
                                // no dot is compared whole, because LastIndexOf returns -1 and
                                // Substring(0) keeps the full name.
                                if (string.Compare(file.Substring(file.LastIndexOf('.') + 1), "xml", StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    // The engine's manager is passed on so LoadPreferenceEffects
                                    // can translate effect text ids.
                                    LoadPreferenceEffects(file, worker, effectManager);
                                    break;
                                }
                            }
                        }
                    }
                }

                NVTrace.TraceOutput("End to enum effects in config folder");
            }
            catch (COMException e)
            {
                // These failures are logged and end the scan quietly. args.Result is never set, so
                // completion handlers see a null Result instead of true.
                NVTrace.ExceptionOutput(e);
                return;
            }
            catch (ArgumentNullException e)
            {
                NVTrace.ExceptionOutput(e);
                return;
            }
            catch (ArgumentOutOfRangeException e)
            {
                NVTrace.ExceptionOutput(e);
                return;
            }
            catch (InvalidOperationException e)
            {
                NVTrace.ExceptionOutput(e);
                return;
            }
            catch (Exception e)
            {
                // Any other exception is wrapped and rethrown, and BackgroundWorker hands it to
                // RunWorkerCompleted as e.Error.
                NVTrace.ExceptionOutput(e);
                throw new NVComInitFailedException("Ellemex Effects", e);
            }
            finally
            {
                // Runs on success and on every failure path, including the rethrow, so both COM
                // references are released either way.
                if (pEngine != null && Marshal.IsComObject(pEngine))
                {
                    Marshal.ReleaseComObject(pEngine);
                }
                if (effectManager != null && Marshal.IsComObject(effectManager))
                {
                    Marshal.ReleaseComObject(effectManager);
                }
            }

            // Reached only when the scan finished without an exception.
            args.Result = true;
        }

        private static bool IsHideByConfiguration(Guid effectId)
        {
            return false;

        }


        /// <summary>
        /// To load localized strings from effect xml files
        /// </summary>
        private void MakeLocalizationDictionary()
        {
            // Declared outside the try so the finally block can close the file on every path.
            XmlTextReader reader = null;
            try
            {
                // The culture is fixed, so the files tried are EffectCategories_en-US.xml and then
                // EffectCategories.xml; with neither present the dictionary stays empty.
                var culture = "en-US";

                var filePath = Path.Combine(AppData.EffectsConfigFolder, string.Format(CultureInfo.InvariantCulture, LocalizationFileFormat, culture));
                if (!File.Exists(filePath))
                {
                    filePath = Path.Combine(AppData.EffectsConfigFolder, DefaultLocalizationFile);
                    if (!File.Exists(filePath))
                    {
                        return;
                    }
                }

                reader = new XmlTextReader(filePath);
                // A null XmlResolver stops the reader from resolving external resources, such as
                // DTDs, that the file references.
                reader.XmlResolver = null;
                reader.MoveToContent();
                // Sections are scanned in document order. Only the first one whose key attribute
                // equals EffectsLoader, ignoring case, is read, and the loop breaks after it.
                if (reader.ReadToDescendant("section"))
                {
                    do
                    {
                        if (string.Compare(reader.GetAttribute("key"), "EffectsLoader", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            if (reader.ReadToDescendant("LocText"))
                            {
                                do
                                {
                                    string textId = reader.GetAttribute("key");
                                    if (!string.IsNullOrEmpty(textId))
                                    {
                                        // ReadString takes the element's text content, and a
                                        // LocText without a key is skipped. A repeated key makes
                                        // Add throw ArgumentException; the catch below swallows
                                        // it, so only the entries read before it are kept.
                                        this._localizationDic.Add(textId, reader.ReadString());
                                    }
                                } while (reader.ReadToNextSibling("LocText"));
                            }
                            // Consumes the section's end tag after its last LocText.
                            reader.ReadEndElement();
                            break;
                        }
                    } while (reader.ReadToNextSibling("section"));
                }
            }
            catch (FileNotFoundException)
            {
                /*Ignore*/
            }
            catch (DirectoryNotFoundException)
            {
                /*Ignore*/
            }
            catch (ArgumentException)
            {/*Ignore*/ }
            catch (FormatException)
            { /*Ignore*/}
            catch (InvalidOperationException)
            { /*Ignore*/}
            catch (NotSupportedException)
            { /*Ignore*/}
            finally
            {
                if (reader != null) reader.Close();
            }
        }

        private string GetLocalizationString(string textId)
        {
            // Returns null for an empty id and for any id that was not loaded, so callers get no
            // fallback text.
            if (string.IsNullOrEmpty(textId))
            {
                return null;
            }

            string result;
            if (this._localizationDic.TryGetValue(textId, out result))
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// Called on the UI thread through the dispatcher. An empty TopCategoryName or CategoryName
        /// is set to groupName before GetCategoryType runs. If CategoryManager has no advanced-mode
        /// category for that type, the effect is added nowhere. Placement within the group is
        /// ordered by CompareBySubId.
        /// </summary>
        internal static void AddEffectToGroup(string groupName, EffectAsset effect, Comparison<EffectAsset> comparer)
        {
            if (string.IsNullOrEmpty(effect.TopCategoryName))
            {
                effect.TopCategoryName = groupName;
            }

            if (string.IsNullOrEmpty(effect.CategoryName))
            {
                effect.CategoryName = groupName;
            }

            var categoryType = effect.GetCategoryType();
            var category = CategoryManager.Instance.GetAdvancedModeCategory(categoryType);
            if (category != null)
            {
                AddEffectToGroup(category, groupName, effect, CompareBySubId);
            }
        }

        /// <summary>
        /// Keeps a group ordered so that usable effects come before unusable ones, and each part is
        /// ascending by comparer; a null comparer simply appends.
        /// </summary>
        private static void AddEffectToGroup(Category category, string groupName, EffectAsset effect, Comparison<EffectAsset> comparer)
        {
             // The group is looked up by name and media type; the third argument is the negation
             // of CategoryIsHidden.
             ObservableCollection<Asset> group = 
                category.GetEffectGroup(groupName, effect.MediaType, !effect.CategoryIsHidden).Assets;
            if (comparer == null)
            {
                group.Add(effect);
            } 
            else
            {
                // Scans for the first element the new effect should precede. Example: group [A
                // usable, C unusable] and a new usable B. At A both are usable and comparer(B, A)
                // > 0, so the scan goes on. At C the effect is usable and C is not, so B is
                // inserted at index 1, giving [A, B, C]. A tie never stops the loop, so an equal
                // effect lands after the existing ones.
                int count = group.Count;
                int i = 0;
                for (; i < count; i++)
                {
                    EffectAsset element = group[i] as EffectAsset;
                    if ((effect.CanUse && !element.CanUse) ||
                        (effect.CanUse == element.CanUse && comparer(effect, element) < 0))
                    {
                        break;
                    }
                }
                // i equals count when nothing ranks after the effect, so Insert then appends at
                // the end.
                group.Insert(i, effect);
            }

            // Each added effect also goes into the All group, appended there without sorting.
            var allGroup = category.GetEffectGroup(Strings.AssetsManagerGroupAll);
            if (allGroup != null)
            {
                allGroup.Assets.Add(effect);
            }
           
        }

        internal static int CompareByName(EffectAsset first, EffectAsset second)
        {
            // Ordinal comparison ignoring case, so "blur" and "Blur" compare as 0.
            return string.Compare(first.Name, second.Name, StringComparison.OrdinalIgnoreCase);
        }

        internal static int CompareBySubId(EffectAsset first, EffectAsset second)
        {
            // SubId decides only when both sides are SpecialEffect: sub ids 2 and 5 give -1
            // whatever the names. If either side is a plain EffectAsset, the names are compared
            // instead.
            if (first is SpecialEffect && second is SpecialEffect)
            {
                int sid1 = (first as SpecialEffect).SubId;
                int sid2 = (second as SpecialEffect).SubId;

                if (sid1 == sid2)
                {
                    return 0;
                } 
                else if (sid1 < sid2)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }                
            }
            return string.Compare(first.Name, second.Name, StringComparison.OrdinalIgnoreCase);
        }

        private static FrameSource TryLoadImageFromFile(string imagePath, bool canUse)
        {
            // Returns null when loading or converting the image fails. A usable effect loads the
            // file as it is. An unusable one uses a grayscale copy cached in the app-data cache
            // folder, named after the MD5 of the source path with the suffix _Gray.thmb.
            FrameSource source;
            try
            {
                if (canUse)
                {
                    source = new FrameSource(imagePath);
                }
                else
                {
                    string grayImagePath = string.Format(CultureInfo.InvariantCulture, @"{0}\{1}_Gray.{2}",
                        AppData.AppDataCacheFolder, AssetHelper.GetMD5Value(imagePath), "thmb");

                    // The gray copy is built only when no file exists at the cache path; after one
                    // exists, later calls load it directly instead of converting again.
                    if (!File.Exists(grayImagePath))
                    {
                        // Convert to Gray
                        FormatConvertedBitmap cachedThumbnail = new FormatConvertedBitmap();
                        cachedThumbnail.BeginInit();
                        cachedThumbnail.Source = new BitmapImage(new Uri(imagePath));
                        // Gray32Float removes colour from the decoded image, and Freeze makes the
                        // bitmap read-only so it can be used off the thread that created it.
                        cachedThumbnail.DestinationFormat = PixelFormats.Gray32Float;
                        cachedThumbnail.EndInit();
                        cachedThumbnail.Freeze();
                        
                        source = AssetFrame.TryCreateJPGFromBitmap(cachedThumbnail, grayImagePath);   
                    }
                    else
                    {
                        source = new FrameSource(grayImagePath);
                    }
                }
            }
            catch (ArgumentException)
            {
                // Only ArgumentException and InvalidOperationException turn into null; any other
                // exception propagates to the caller.
                source = null;
            }
            catch (InvalidOperationException)
            {
                source = null;
            }
            return source;
        }

        /// <summary>
        /// Load preference xml configuration
        /// </summary>
        /// <param name="configureFile">Configure File</param>
        /// <param name="worker">BackgroundWorker</param>
        private void LoadPreferenceEffects(string configureFile, BackgroundWorker worker, IEffectManager effectManager)
        {
            // Checked before the try, so this ArgumentNullException escapes to DoWork, whose
            // handler logs it and stops the whole scan.
            if (worker == null)
            {
                throw new ArgumentNullException("worker");
            }

            XmlTextReader reader = null;
            try
            {
                reader = new XmlTextReader(configureFile);
                reader.XmlResolver = null;

                string groupName = null;
                // The root element must be a Group with attributes; its textid, or its name when
                // textid is empty, becomes the group name for every effect in the file.
                if (reader.MoveToContent() == XmlNodeType.Element && reader.Name == "Group" && reader.HasAttributes)
                {
                    groupName = reader.GetAttribute("textid");
                    if (string.IsNullOrEmpty(groupName))
                    {  //Missing textid, try name
                        groupName = reader.GetAttribute("name");
                    }
                }

                if (string.IsNullOrEmpty(groupName))
                {
                    // A file without a usable group name adds nothing.
                    return;
                }

                if (reader.ReadToDescendant("Effect"))
                {
                    // The config file's folder, cut at the last backslash; thumbnail uris and path
                    // properties are resolved against it.
                    var folderName = configureFile.Remove(configureFile.LastIndexOf('\\'));

                    do
                    {
                        // These defaults make the final check skip the effect unless the Effect
                        // element supplies a name, a guid and a sub id.
                        string effectName = null;
                        Guid effectId = Guid.Empty;
                        int subId = -1;
                        var propertyTable = new Dictionary<int, object>();
                        FrameSource thumbnail = null;
                        MediaTypes mediaType = MediaTypes.None;
                        bool isVisible = true;

                        if (reader.HasAttributes)
                        {
                            // The textid is translated through the engine's manager first. An
                            // empty result falls back to the name attribute, so effectName stays
                            // null only when both give nothing.
                            effectName = effectManager.GetTranslateString(reader.GetAttribute("textid")); //For NEE, the name maybe empty,
                            if (string.IsNullOrEmpty(effectName))//Missing textid, try name
                            {
                                effectName = reader.GetAttribute("name");
                            }
                            // A missing guid throws ArgumentNullException and a malformed one
                            // throws FormatException; either ends this file through the catch
                            // blocks below.
                            effectId = new Guid(reader.GetAttribute("guid"));
                            // Convert.ToInt32 returns 0 for a null string, so an Effect without a
                            // subid gets sub id 0 and is still added. A non-numeric value throws
                            // and ends the file.
                            subId = Convert.ToInt32(reader.GetAttribute("subid"), CultureInfo.InvariantCulture);
                        }

                        try
                        {
                            mediaType = MediaTypes.VideoEffect;
                            isVisible = true;
                        }
                        catch (COMException ne)
                        {
                            NVTrace.ErrorOutput("LoadPreferenceEffects Exception");
                            NVTrace.ExceptionOutput(ne);
                            break;
                        }

                        //Load thumbnail
                        bool onChild = ReadToFirstChildElement(reader);
                        if (onChild && reader.Name == "Thumbnail" && reader.HasAttributes)
                        {
                            // A thumbnail is recognised only as the first child element, and it is
                            // always loaded in colour.
                            thumbnail = TryLoadImageFromFile(Path.Combine(folderName, reader.GetAttribute("uri")), true);
                        }

                        // Load properties
                        if (onChild && (reader.Name == "Properties" || reader.ReadToNextSibling("Properties")) && reader.ReadToDescendant("Property"))
                        {
                            do
                            {
                                if (reader.HasAttributes)
                                {
                                    // Only the types path and enum are stored, keyed by index. A
                                    // path is made absolute against the config folder, an enum is
                                    // parsed as an int, and other types are skipped. A repeated
                                    // index makes Add throw, which ends the file.
                                    var propertyIndex = Convert.ToInt32(reader.GetAttribute("index"), CultureInfo.InvariantCulture);
                                    switch (reader.GetAttribute("type").ToLowerInvariant())
                                    {
                                        case "path":
                                            propertyTable.Add(propertyIndex, Path.Combine(folderName, reader.ReadString()));
                                            break;
                                        case "enum":
                                            propertyTable.Add(propertyIndex, Convert.ToInt32(reader.ReadString(), CultureInfo.InvariantCulture));
                                            break;
                                    }
                                }
                            } while (reader.ReadToNextSibling("Property"));
                            // Consumes the Properties end tag, putting the reader back among the
                            // Effect's children.
                            reader.ReadEndElement();
                        }
                        // Stays on the Effect's end tag (or on an empty Effect), so ReadToNextSibling
                        // finds the next one even with no whitespace between them.
                        reader.MoveToContent();
                        
                        // Adds this effect
                        if (effectName != null && effectId != Guid.Empty && subId >= 0)
                        {
                            // Only effects with a name, a non-empty guid and a non-negative sub id
                            // get here; the property table is attached even when it is empty.
                            var effect = new SpecialEffect(effectName, mediaType, effectId, subId, isVisible, true);
                            if (thumbnail != null)
                            {
                                effect.ThumbnailSource = thumbnail;
                            }
                            effect.PropertySet = propertyTable;
                            // Report to UI thread
                            if (Application.Current != null)
                            {
                                // Synchronous, as in EnumNeeCategory, so the worker waits for the
                                // UI insertion before it reads the next Effect.
                                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                                    (Action)(() =>
                                    {
                                        AddEffectToGroup(groupName, effect, CompareByName);
                                    }));
                            }
                        }
                    } while (reader.ReadToNextSibling("Effect"));
                }
            }
            catch (ArgumentException aExp)
            {
                // Each of these failures ends only the current file. Effects already added from it
                // stay, and DoWork goes on with the next sub-category.
                NVTrace.ExceptionOutput(aExp);
                return;
            }
            catch (FileNotFoundException fExp)
            {
                NVTrace.ExceptionOutput(fExp);
                return;
            }
            catch (DirectoryNotFoundException dExp)
            {
                NVTrace.ExceptionOutput(dExp);
                return;
            }
            catch (XmlException xExp)
            {
                NVTrace.ExceptionOutput(xExp);
                return;
            }
            catch (UriFormatException uExp)
            {
                NVTrace.ExceptionOutput(uExp);
                return;
            }
            catch (InvalidOperationException ioExp)
            {
                NVTrace.ExceptionOutput(ioExp);
                return;
            }
            catch (COMException coExp)
            {
                NVTrace.ExceptionOutput(coExp);
                return;
            }
            catch (Exception exp)
            {
                NVTrace.ErrorOutput("LoadPreferenceEffects Exception");
                NVTrace.ExceptionOutput(exp);
                return;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Get the name of the EmbedEffect we want to put together
        /// </summary>
        /// <param name="effectGuid"></param>
        /// <returns></returns>
        private static string GetEmbedAudioEffectGroupName(Guid effectGuid)
        {
            // Advanced audio filters are checked before frequency filters, so a guid that matches
            // both gets the advanced group; any other guid yields null.
            if (EffectGuids.IsAdvancedAudioFilter(effectGuid))
            {
                return Strings.AssetsManagerAdvancedAudioFiltersGroupName;
            }
            if (EffectGuids.IsFrequencyFilter(effectGuid))
            {
                return Strings.AssetsManagerFrequencyFiltersGroupName;
            }
            return null;
        }

        private static IList<string> easyModeSupportEffectGroupsName = new List<string>
        {
            Strings.AssetsManagerAudioEffectTemplatesGroupName
        };

        /// <summary>
        /// Expects the reader on a start tag and returns false without moving for an empty element.
        /// Otherwise it reads past text, whitespace and comments until the first child element
        /// (true) or the element's own end tag (false). Example: &lt;Effect&gt;
        /// &lt;Thumbnail/&gt;&lt;/Effect&gt; stops on Thumbnail, and &lt;Effect&gt; &lt;/Effect&gt;
        /// stops on &lt;/Effect&gt;.
        /// </summary>
        private static bool ReadToFirstChildElement(XmlReader reader)
        {
            if (reader.IsEmptyElement)
            {
                return false;
            }
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    return true;
                }
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    return false;
                }
            }
            return false;
        }

        private static class Const
        {
            public const char NeEffectNameSeparator = '/';
        }

    }// EffectLoader Class

}
