/*
 * Models an effect parameter whose value is an image path picked from a per-effect list of frames,
 * and supplies those lists from XML files. FXPropertyFrame keeps a selected index plus a path.
 * Reading Value rebuilds the path from the index through FrameValueProvider, using the owner's
 * NeeGuid and the IsSD flag. FrameValueProvider routes each call by NeeGuid to one of three static
 * PropertyValueLoader instances; Guid.Empty selects the texture one. Each loader reads its XML
 * once into thumbnail and bitmap lists that line up by position. Deserialize turns a saved path
 * back into an index through GetValidPath and then GetIndexByPath.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using SelleVan.Common;
using SelleVan.AssetsManager;

using SelleVan.Utilities.UndoRedo;
namespace SelleVan.Editing
{
    public sealed class FXPropertyFrame : FXProperty
    {
        /// <summary>
        /// The last known path. The Value getter overwrites it whenever _valueIndex points inside
        /// Items.
        /// </summary>
        private string _value;

        /// <summary>
        /// -1 means no selection. In that case Value returns the stored path unchanged.
        /// </summary>
        private int _valueIndex = -1;
        private IList<string> _items = null;
        private Guid _neeGuid = Guid.Empty;

        /// <summary>
        /// Null means not yet worked out. It is cached only once a timeline has been found.
        /// </summary>
        private bool? _isSD = null;
        public string Value
        {
            get
            {
                // Reading Items may trigger the lazy list load. Example: index 2 with five items
                // fetches the bitmap at position 2, stores it in _value and returns it, so this
                // getter has a side effect.
                if (_valueIndex > -1 && _valueIndex < Items.Count)
                {
                    _value = FrameValueProvider.GetBitmap(NeeGuid, _valueIndex, IsSD);
                }

                return _value;
            }
            set
            {
                // Sets the path alone and leaves _valueIndex as it is. If the index is in range,
                // the next read replaces this path with the index's bitmap.
                if (_value != value)
                {
                    ObjectUndoUnit.SetProperty(this, "Value", _value, value);
                    _value = value;
                    NotifyPropertyChanged("Value");
                }
            }
        }
        public int ValueIndex
        {
            get
            {
                return _valueIndex;
            }
            set
            {
                // Only indexes below the item count are accepted; negative values are not rejected
                // here. Items is loaded on demand and throws if it is still null.
                if (_valueIndex != value && value < Items.Count)
                {
                    ObjectUndoUnit.SetProperty(this, "ValueIndex", _valueIndex, value);
                    _valueIndex = value;
                    NotifyPropertyChanged("ValueIndex");

                    // Value is raised as well, because its getter derives the path from the index.
                    NotifyPropertyChanged("Value");
                }
            }
        }

        public IList<string> Items
        {
            get
            {
                // The list is loaded once per instance. It stays null, and loading is retried on
                // each read, when there is no property set or EffectItem owner, or when the effect
                // is neither image-matte nor film-look.
                if (_items == null && this.PropertySet != null)
                {
                    EffectItem effect = this.PropertySet.EffectItem as EffectItem;

                    if (effect != null)
                    {
                        // The matte check uses the effect's own GUID and the film-look check uses
                        // the NeeGuid property. For an EffectItem owner both resolve to the same
                        // GUID.
                        if (EffectGuids.IsImageMatteEffect(effect.NeeGuid) || EffectGuids.IsFilmLook(NeeGuid))
                        {
                            // Copies the provider's thumbnails into a new list instead of holding
                            // the loader's list.
                            _items = new List<string>(FrameValueProvider.GetThumbnail(NeeGuid));
                        }
                    }
                }

                return _items;
            }
        }

        public string DefaultValue
        {
            get;
            internal set;
        }

        public override bool IsModified
        {
            get
            {
                // Compares the default with the derived path, so picking a different index counts
                // as modified even if _value was never set directly.
                return base.IsModified || DefaultValue != Value;
            }
        }

        private bool IsSD
        {
            get
            {
                if (!_isSD.HasValue && this.PropertySet != null)
                {
                    EffectItem effect = this.PropertySet.EffectItem as EffectItem;

                    if (effect != null)
                    {
                        if (EffectGuids.IsImageMatteEffect(effect.NeeGuid) || EffectGuids.IsFilmLook(effect.NeeGuid))
                        {

                            Timeline timeline = effect.FindParent<Timeline>();
                            if (timeline != null)
                            {
                                // A width of 720 or less counts as SD. For example, 720x480 gives
                                // true and 1920x1080 gives false.
                                _isSD = timeline.MySetting.Resolution.Width <= 720;
                            }
                        }   
                    }
                }

                // If no timeline was found, this returns false without caching it, so the check
                // runs again on the next read.
                return _isSD == null ? false : _isSD.Value;
            }
        }
        private Guid NeeGuid
        {
            get
            {
                // Guid.Empty stands for "not resolved yet", so lookup is retried while the owner
                // is missing or is neither an EffectItem nor a TransitionItem. While it stays
                // empty, FrameValueProvider uses the texture lists.
                if (_neeGuid == Guid.Empty && this.PropertySet != null)
                {
                    if (this.PropertySet.EffectItem is EffectItem)
                    {
                        EffectItem effect = this.PropertySet.EffectItem as EffectItem;

                        if (effect != null)
                        {
                            _neeGuid = effect.NeeGuid;
                        }
                    }
                    else if (this.PropertySet.EffectItem is TransitionItem)
                    {
                        TransitionItem effect = this.PropertySet.EffectItem as TransitionItem;

                        if (effect != null)
                        {
                            _neeGuid = effect.NeeGuid;
                        }
                    }
                }
                
                return _neeGuid;
            }
        }

        public FXPropertyFrame()
        {
            _type = FXPropertyType.Frame;
        }
        
        /// <summary>
        /// Copy constructor used by Clone. Value is read through its getter, so the copy stores the
        /// derived path. Items is assigned by reference, so both instances share one list. _isSD
        /// takes the evaluated flag, false if unresolved, so the clone never re-checks the
        /// timeline.
        /// </summary>
        internal FXPropertyFrame(FXProperty fx) : base(fx)
        {
            FXPropertyFrame fxFrame = fx as FXPropertyFrame;

            _type = FXPropertyType.Frame;
            _name = fxFrame.Name;
            _neeIndex = fxFrame.NeeIndex;
            _interplateMethod = fxFrame.InterpolateMethod;

            _value = fxFrame.Value;
            _valueIndex = fxFrame.ValueIndex;
            DefaultValue = fxFrame.DefaultValue;
            _items = fxFrame.Items;

            _isSD = fxFrame.IsSD;
        }

        internal override void LoadFromNee()
        {
        }
        internal override void SyncToNee()
        {
        }
        internal override void SyncValueFrom(FXProperty property)
        {
            var fxFrame = (FXPropertyFrame)property;

            this.InterpolateMethod = fxFrame.InterpolateMethod;

            // The index is set first and the copied path second. The getter still replaces that
            // path whenever the resulting index is in range.
            this.ValueIndex = fxFrame.ValueIndex;
            this.Value = fxFrame.Value;
        }

        public override object Clone()
        {
            return new FXPropertyFrame(this);
        }
        
        internal override void Serialize(Serialization.FXProperty property)
        {
            
            base.Serialize(property);
            var format = property as Serialization.FXPropertyFrame;
            if (format != null)
            {
                // Saves the derived path rather than the raw field, so the saved value follows the
                // current index.
                format.Value = this.Value;
            }
        }
        internal override void Deserialize(Serialization.FXProperty property)
        {
            base.Deserialize(property);
            var format = property as Serialization.FXPropertyFrame;
            if (format != null)
            {
                // Assigned to the field directly, so no undo step or notification is raised.
                this._value = format.Value;

                if (EffectGuids.IsImageMatteEffect(NeeGuid) || EffectGuids.IsFilmLook(NeeGuid))
                {
                    // The saved path may point under another install root, so GetValidPath rebases
                    // it onto the current config folder before matching. If nothing matches, index
                    // 0 is selected. Owners other than image-matte and film-look keep their
                    // previous index.
                    this._valueIndex = FrameValueProvider.GetIndexByPath(NeeGuid, FrameValueProvider.GetValidPath(NeeGuid, format.Value));
                    SyncToNee();
                }
            }
        }
    }

    /// <summary>
    /// Every method dispatches the same way: Guid.Empty goes to the texture loader, image-matte and
    /// film-look GUIDs go to their own loaders, and any other GUID gets a neutral result (0, an
    /// empty string or an empty list).
    /// </summary>
    public static class FrameValueProvider
    {
        internal static int GetIndexByPath(Guid neeGuid, string path)
        {
            if (neeGuid == Guid.Empty)
            {
                return _texture.GetIndexByPath(path);
            }
            if (EffectGuids.IsImageMatteEffect(neeGuid))
            {
                return _imageMatte.GetIndexByPath(path);
            }
            else if (EffectGuids.IsFilmLook(neeGuid))
            {
                return _filmLook.GetIndexByPath(path);
            }

            return 0;
        }
        internal static string GetValidPath(Guid neeGuid, string path)
        {
            if (neeGuid == Guid.Empty)
            {
                return _texture.GetValidPath(path);
            }
            if (EffectGuids.IsImageMatteEffect(neeGuid))
            {
                return _imageMatte.GetValidPath(path);
            }
            else if (EffectGuids.IsFilmLook(neeGuid))
            {
                return _filmLook.GetValidPath(path);
            }

            return string.Empty;
        }

        public static string GetBitmap(Guid neeGuid, int index, bool isSD)
        {
            if (neeGuid == Guid.Empty)
            {
                return _texture.GetBitmap(index, isSD);
            }
            else if (EffectGuids.IsImageMatteEffect(neeGuid))
            {
                return _imageMatte.GetBitmap(index, isSD);
            }
            else if (EffectGuids.IsFilmLook(neeGuid))
            {
                return _filmLook.GetBitmap(index, isSD);
            }

            return string.Empty;
        }
        public static IList<string> GetThumbnail(Guid neeGuid)
        {
            if (neeGuid == Guid.Empty)
            {
                return _texture.GetThumbnail();
            }
            else if (EffectGuids.IsImageMatteEffect(neeGuid))
            {
                return _imageMatte.GetThumbnail();
            }
            else if (EffectGuids.IsFilmLook(neeGuid))
            {
                return _filmLook.GetThumbnail();
            }

            return new List<string>();
        }

        /// <summary>
        /// These loaders are static and shared by every frame property. Each reads its XML from its
        /// subfolder under AppData.EffectsConfigFolder and resolves image names against that same
        /// folder.
        /// </summary>
        private static PropertyValueLoader _filmLook = new PropertyValueLoader(@"\Effects\FilmLook\", @"\FilmLook.xml");
        private static PropertyValueLoader _imageMatte = new PropertyValueLoader(@"\Effects\ImageMatte\", @"\ImageMatte.xml");
        private static PropertyValueLoader _texture = new PropertyValueLoader(@"\Texts\Fonts\Texture\", @"\Texture.xml");
        private class PropertyValueLoader
        {
            private string _xmlFileName = string.Empty;
            private string _xmlSubFolder = string.Empty;

            /// <summary>
            /// The lists fill in the order entries appear in the XML, so one index addresses the
            /// corresponding entry in each list.
            /// </summary>
            private List<string> _bitmapSDList = new List<string>();
            private List<string> _bitmapHDList = new List<string>();
            private List<string> _thumbnailList = new List<string>();

            private List<string> _bitmapPortraitList = new List<string>();
            private List<string> _thumbnailPortraitList = new List<string>();

            /// <summary>
            /// Set before reading, so a failed or partial read is never retried. The lists keep
            /// whatever was added before the error.
            /// </summary>
            private bool _isLoaded = false;

            internal PropertyValueLoader(string xmlSubFolder, string xmlFileName)
            {
                _xmlSubFolder = xmlSubFolder;
                _xmlFileName = xmlFileName;
            }

            private void LoadXmlConfigFile()
            {
                if (_isLoaded)
                {
                    return;
                }
                _isLoaded = true;

                try
                {
                    XmlTextReader reader = new XmlTextReader(AppData.EffectsConfigFolder + _xmlSubFolder + _xmlFileName);
                    // With no resolver, the reader does not fetch external entities or DTDs
                    // referenced by the file.
                    reader.XmlResolver = null;

                    string imageFolder = AppData.EffectsConfigFolder + _xmlSubFolder;

                    while (reader.Read())
                    {
                        // Only children inside a Value element are collected, and collection stops
                        // at that Value's end tag.
                        if (reader.NodeType == XmlNodeType.Element && reader.Name == "Value")
                        {
                            while (reader.Read())
                            {
                                string name = reader.Name;
                                if (name == "Value" && reader.NodeType == XmlNodeType.EndElement)
                                {
                                    break;
                                }
                                if (reader.NodeType == XmlNodeType.Element)
                                {
                                    if (name == "Thumbnail")
                                    {
                                        // Each entry is stored as the config subfolder path
                                        // followed by the element's text.
                                        _thumbnailList.Add(imageFolder + reader.ReadElementContentAsString());
                                    }
                                    else if (name == "Thumbnail_P")
                                    {
                                        _thumbnailPortraitList.Add(imageFolder + reader.ReadElementContentAsString());
                                    }
                                    else if (name == "Bitmap")
                                    {
                                        // The resolution attribute picks the list: SD, Portrait,
                                        // or HD for anything else, including a missing attribute.
                                        string type = reader.GetAttribute("resolution");
                                        if (type == "SD")
                                        {
                                            _bitmapSDList.Add(imageFolder + reader.ReadElementContentAsString());
                                        }
                                        else if (type == "Portrait")
                                        {
                                            _bitmapPortraitList.Add(imageFolder + reader.ReadElementContentAsString());
                                        }
                                        else
                                        {
                                            _bitmapHDList.Add(imageFolder + reader.ReadElementContentAsString());
                                        }
                                    }
                                }   
                            }
                        }
                    }
                }
                catch (XmlException)
                {
                    // leave blank
                }
                catch (System.IO.FileNotFoundException)
                {
                    // leave blank
                }
                catch (System.IO.DirectoryNotFoundException)
                {
                    // leave blank
                }
                catch (System.InvalidOperationException)
                {
                    // leave blank
                }
                catch(UriFormatException)
                {
                }
            }

            internal string GetBitmap(int index, bool isSD)
            {
                // A load is requested whenever either list is empty, but the file is read only
                // once, so a file lacking SD or HD entries does not build up duplicates.
                if (_bitmapHDList.Count == 0 || _bitmapSDList.Count == 0)
                {
                    LoadXmlConfigFile();
                }

                // Portrait bitmaps are used only when the current item is 9x16 with a portrait
                // resolution and the index exists in the portrait list.
                if(_bitmapPortraitList.Count != 0 && EditingSolution.Manager.CurrentItem.Setting.AspectRatio.Is9x16
                    && EditingSolution.Manager.CurrentItem.Setting.Resolution.IsPortraitVideo && index < _bitmapPortraitList.Count)
                {
                    return _bitmapPortraitList[index];
                }

                // Otherwise SD is used when asked for and in range, else HD. Example: index 3 with
                // isSD true, two SD entries and five HD entries returns HD entry 3. An index past
                // every list gives an empty string.
                if (isSD && index < _bitmapSDList.Count)
                {
                    return _bitmapSDList[index];
                }

                return index < _bitmapHDList.Count ? _bitmapHDList[index] : string.Empty;
            }
            internal IList<string> GetThumbnail()
            {
                if (_thumbnailList.Count == 0)
                {
                    LoadXmlConfigFile();
                }

                if (_thumbnailPortraitList.Count != 0 && EditingSolution.Manager.CurrentItem.Setting.AspectRatio.Is9x16
                    && EditingSolution.Manager.CurrentItem.Setting.Resolution.IsPortraitVideo)
                {
                    // Returns the loader's own list. FXPropertyFrame.Items copies it, but other
                    // callers get the live list.
                    return _thumbnailPortraitList;
                }

                return _thumbnailList;
            }
            internal int GetIndexByPath(string path)
            {
                if(_bitmapHDList.Count == 0 || _bitmapSDList.Count == 0)
                {
                    LoadXmlConfigFile();
                }

                if (_bitmapPortraitList.Count != 0 && EditingSolution.Manager.CurrentItem.Setting.AspectRatio.Is9x16
                    && EditingSolution.Manager.CurrentItem.Setting.Resolution.IsPortraitVideo)
                {
                    for (int i = 0; i < _bitmapPortraitList.Count; i++)
                    {
                        // A match is either a case-insensitive full comparison or,
                        // case-sensitively, the entry containing the path, so a bare file name
                        // matches its full-path entry. Lists are searched in order: portrait (only
                        // in portrait mode), then SD, then HD. The first hit wins, and no hit
                        // returns 0.
                        if (string.Compare(path, _bitmapPortraitList[i], true) == 0 || _bitmapPortraitList[i].Contains(path))
                        {
                            return i;
                        }
                    }
                }

                for (int i = 0; i < _bitmapSDList.Count; i++)
                {
                    if (string.Compare(path, _bitmapSDList[i], true) == 0 || _bitmapSDList[i].Contains(path))
                    {
                        return i;
                    }
                }
                for (int i = 0; i < _bitmapHDList.Count; i++)
                {
                    if (string.Compare(path, _bitmapHDList[i], true) == 0 || _bitmapHDList[i].Contains(path))
                    {
                        return i;
                    }
                }

                return 0;
            }
            internal string GetValidPath(string path)
            {
                string validPath = path;

                // Rebases a path saved under another root. If it holds the loader's subfolder but
                // not the current config folder, everything from the subfolder onward is appended
                // to the current folder. Example: C:\Old\Effects\FilmLook\a.png becomes
                // EffectsConfigFolder plus \Effects\FilmLook\a.png.
                int index = path.IndexOf(_xmlSubFolder);
                if (index >= 0 && path.IndexOf(AppData.EffectsConfigFolder) < 0)
                {
                    validPath = AppData.EffectsConfigFolder + path.Substring(index);
                }

                return validPath;
            }
        }
    }
}
