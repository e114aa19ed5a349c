/*
 * Reads a special-effects group configuration and keeps the metadata needed to localize and order
 * effects. LoadSpecialEffectsFromConfigFile checks the root Group element, reads MetaInfo (pack
 * id, GUID, localization file, category sort order) and may create an NlotLocalizer. A failed load
 * resets all state. CompareByName orders effect assets by sub group, using the category order that
 * a successful load left in _metaInfo, so a load must come before any sort that should follow that
 * order. Localized text comes from the localizer when one exists, otherwise from
 * LocalizationDictionary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Xml;
using SelleVan.Common;

namespace SelleVan.AssetsManager.AssetsLoader
{
    internal sealed class SpecialEffectsLoader
    {
        /// <summary>
        /// sub class used only by SpecialEffectsLoader.
        /// </summary>
        private sealed class EffectMetaInfo
        {
            /// <summary>
            /// Filled from the PackID element and looked up by GetGroupNameByPackId.
            /// </summary>
            public int PackId { get; set; }
            public Guid PackGuid { get; set; }
            /// <summary>
            /// Resolved against _baseUri, so a relative value points into the configuration file's
            /// folder.
            /// </summary>
            public Uri LocalizationFile { get; set; }

            /// <summary>
            /// Keyed by sort value, so iteration runs in ascending sort order. Two categories with
            /// the same sort value make Add throw ArgumentException, which fails the load.
            /// </summary>
            public SortedDictionary<int, string> CategoryOrder
            {
                get { return _categoryOrder; }
            }
            private SortedDictionary<int, string> _categoryOrder = new SortedDictionary<int, string>();
        }

        /// <summary>
        /// Only ReadEffectGroupMetaInfo reads this field, so it must be set before any MetaInfo
        /// element is parsed.
        /// </summary>
        private Uri _baseUri;
        private EffectMetaInfo _metaInfo;
        private Dictionary<string, string> _localizationDic; // Localization string dictionary.
        /// <summary>
        /// Created only when the localization file named in MetaInfo exists. When present,
        /// GetLocalText uses it ahead of the dictionary.
        /// </summary>
        private NlotLocalizer _localizer;

        /// <summary>
        /// Speceial effect localization dictionary.
        /// <remarks>
        /// you can set localization dictionary to special effect loader externally.
        /// </remarks>
        /// </summary>
        internal Dictionary<string, string> LocalizationDictionary
        {
            get { return _localizationDic; }
            set { _localizationDic = value; }
        }

        /// <summary>
        /// Load special effects from effect group congiguration file.
        /// </summary>
        /// <param name="configFile">Configuration file : EffeectMetadataXX.xml</param>
        /// <returns>Whether the configuration file is loaded successfully or not.</returns>
        public bool LoadSpecialEffectsFromConfigFile(string configFile)
        {
            // A missing file returns false without resetting, so earlier state is kept.
            if (!File.Exists(configFile))
                return false;

            // The trailing separator makes relative URIs resolve inside the folder:
            // "C:\fx\EffectMetadata.xml" gives "C:\fx\", and "loc.nlot" then resolves to
            // "C:\fx\loc.nlot". Without it, the "fx" segment would be replaced.
            _baseUri = new Uri(Path.GetDirectoryName(configFile) + Path.DirectorySeparatorChar);

            bool loaded = false;
            XmlTextReader reader = null;
            try
            {
                reader = new XmlTextReader(configFile);
                reader.XmlResolver = null;

                string groupLocalName = null;

                // The root must be a Group element with attributes; anything else leaves the name
                // empty and the load fails.
                if (reader.MoveToContent() == XmlNodeType.Element && reader.Name == "Group" && reader.HasAttributes)
                {
                    // This runs before MetaInfo is read, so the only localizer available is one
                    // kept from an earlier successful load; otherwise the dictionary is used. The
                    // name attribute is the fallback.
                    groupLocalName = GetLocalText(reader.GetAttribute("textid"));

                    if (string.IsNullOrEmpty(groupLocalName))
                        groupLocalName = reader.GetAttribute("name");
                }

                // This return still passes through finally, so the loader is reset.
                if (string.IsNullOrEmpty(groupLocalName))
                    return false;

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.Name)
                        {
                            case "MetaInfo":
                                // An empty MetaInfo element gives null, and the pack id and
                                // localizer steps are skipped.
                                _metaInfo = ReadEffectGroupMetaInfo(reader.ReadSubtree());
                                if (_metaInfo == null)
                                    break;

                                if (_metaInfo.LocalizationFile != null)
                                {
                                    if (File.Exists(_metaInfo.LocalizationFile.LocalPath))
                                    {
                                        _localizer = new NlotLocalizer();
                                        _localizer.LocalizationFile = _metaInfo.LocalizationFile.LocalPath;
                                    }
                                }

                                // Only known pack ids override the group name; any other id leaves
                                // it as it was.
                                string localGrpName = GetGroupNameByPackId(_metaInfo.PackId);
                                if (string.IsNullOrEmpty(localGrpName))
                                    break;

                                groupLocalName = localGrpName;

                                break;

                            // Effect elements are not processed while the configuration is read.
                            case "Effect":
                                break;

                            default:
                                reader.ReadSubtree();
                                break;
                        }
                    }
                }
                loaded = true;
            }
            catch (ArgumentException)
            {
                // Every handled exception returns false, and finally then resets the loader. A
                // FormatException or OverflowException from a bad PackID, GUID or sort value is
                // not handled here and goes to the caller after the same reset.
                return false;
            }
            catch (NullReferenceException)
            {
                return false;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UriFormatException)
            {
                return false;
            }
            catch (XmlException)
            {
                return false;
            }
            finally
            {
                if (reader != null)
                    reader.Close();

                // A failed load clears meta information, localizer and any external dictionary;
                // a successful one keeps them for sorting and localizing.
                if (!loaded)
                    this.ResetLoader();
            }

            // Reached only when the loop finished and loaded was set.
            return true;
        }

        /// <summary>
        /// Reset protected or private fields for loading preferences.
        /// </summary>
        private void ResetLoader()
        {
            _baseUri = null;
            _metaInfo = null;
            _localizationDic = null;
            _localizer = null;
        }

        private const int VideoTransition1PackId = 110;

        /// <summary>
        /// VideoTransition1PackId maps to a resource group name; every other id maps to an empty
        /// string, which tells the caller to keep its name.
        /// </summary>
        private static string GetGroupNameByPackId(int id)
        {
            switch (id)
            {
                case VideoTransition1PackId:
                    return MotionTracker.MTResources.Strings.AssetsManagerGroupTransitionPack1;

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// An empty id gives an empty string. When a localizer exists, its answer is returned.
        /// Otherwise, when a dictionary exists, it is scanned for a key that matches ignoring case
        /// ("fx_fade" finds "FX_Fade"), and a miss gives an empty string. With neither, the id
        /// itself is returned.
        /// </summary>
        private string GetLocalText(string name)
        {
            if (string.IsNullOrEmpty(name))
                return string.Empty;

            if (_localizer != null)
                name = _localizer.GetLocalText(name);
            else if (_localizationDic != null)
            {
                foreach (KeyValuePair<string, string> item in _localizationDic)
                {
                    if (string.Compare(item.Key, name, StringComparison.OrdinalIgnoreCase) == 0)
                        return item.Value;
                }
                return string.Empty;
            }

            return name;
        }

        private EffectMetaInfo ReadEffectGroupMetaInfo(XmlReader reader)
        {
            // An empty MetaInfo element yields null instead of an object with default values.
            if (reader.IsEmptyElement)
                return null;

            EffectMetaInfo metaInfo = new EffectMetaInfo();

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "PackID":
                            // Empty values are skipped and the default is kept; otherwise the text
                            // is converted with the installed UI culture.
                            string idVal = reader.ReadString();
                            if (string.IsNullOrEmpty(idVal))
                                continue;
                            metaInfo.PackId = Convert.ToInt32(idVal, CultureInfo.InstalledUICulture);
                            continue;

                        case "GUID":
                            string guidVal = reader.ReadString();
                            if (string.IsNullOrEmpty(guidVal))
                                continue;
                            // A text that is not a GUID throws FormatException, which the load
                            // does not handle.
                            metaInfo.PackGuid = new Guid(guidVal);
                            continue;

                        case "LocalizationFile":
                            string locVal = reader.ReadString();
                            if (string.IsNullOrEmpty(locVal))
                                continue;
                            metaInfo.LocalizationFile = new Uri(_baseUri, locVal);
                            continue;

                        case "Categories":
                            // Each Category child adds its sort value and name, so sort "2" and
                            // name "Wipes" store CategoryOrder[2] = "Wipes". A missing sort
                            // attribute converts to 0.
                            XmlReader categoriesReader = reader.ReadSubtree();
                            if (categoriesReader == null)
                                continue;
                            if (categoriesReader.IsEmptyElement)
                                continue;

                            while (categoriesReader.Read())
                            {
                                if (categoriesReader.NodeType == XmlNodeType.Element
                                    && string.Compare(categoriesReader.Name, "Category", StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    string catName = categoriesReader.GetAttribute("name");
                                    int catSort = Convert.ToInt32(categoriesReader.GetAttribute("sort"), CultureInfo.InvariantCulture);
                                    metaInfo.CategoryOrder.Add(catSort, catName);
                                }
                            }
                            continue;

                        default:
                            continue;
                    }
                }
            }

            return metaInfo;
        }

        /// <summary>
        /// Effects with no sub group sort before effects that have one. Sub groups that match
        /// ignoring case fall back to the effect name. Different sub groups follow
        /// CompareBySubGroupName, and when it returns 0 (no metadata) the names decide.
        /// </summary>
        internal int CompareByName(EffectAsset first, EffectAsset second)
        {
            if (string.IsNullOrEmpty(first.SubGroupName) && !string.IsNullOrEmpty(second.SubGroupName))
                return -1;

            if (!string.IsNullOrEmpty(first.SubGroupName) && string.IsNullOrEmpty(second.SubGroupName))
                return 1;

            if (!string.IsNullOrEmpty(first.SubGroupName) && !string.IsNullOrEmpty(second.SubGroupName))
            {
                if (string.Compare(first.SubGroupName, second.SubGroupName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return string.Compare(first.Name, second.Name, StringComparison.OrdinalIgnoreCase);
                }

                int diff = CompareBySubGroupName(first.SubGroupName, second.SubGroupName);
                if (diff != 0)
                    return diff;
            }

            return string.Compare(first.Name, second.Name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Finds the sort key of each name in CategoryOrder. Listed categories come before unlisted
        /// ones, and lower keys come first. When neither is listed, names are compared ignoring
        /// case.
        /// </summary>
        private int CompareBySubGroupName(string firstGroupName, string secondGroupName)
        {
            if (string.Compare(firstGroupName, secondGroupName, StringComparison.OrdinalIgnoreCase) == 0)
                return 0;

            // Relies on _metaInfo being set. After ResetLoader it is null, and no category order
            // is applied.
            if (_metaInfo == null || _metaInfo.CategoryOrder == null)
                return 0;

            // -1 marks "not found", so a negative sort value cannot be told apart from a missing
            // one and counts as unlisted.
            int firstOrder = -1;
            int secondOrder = -1;
            // Because the names differ here, one entry can match at most one of them. For the
            // order {1:"Wipes", 2:"Fades"}, comparing "Fades" with "Wipes" gives firstOrder 2 and
            // secondOrder 1.
            foreach (KeyValuePair<int, string> item in _metaInfo.CategoryOrder)
            {
                if (firstOrder < 0 && string.Compare(firstGroupName, item.Value, StringComparison.OrdinalIgnoreCase) == 0)
                    firstOrder = item.Key;
                else if (secondOrder < 0 && string.Compare(secondGroupName, item.Value, StringComparison.OrdinalIgnoreCase) == 0)
                    secondOrder = item.Key;

                if (firstOrder >= 0 && secondOrder >= 0)
                    break;
            }

            if (firstOrder < 0 && secondOrder < 0) // use ordinal string compare
                return string.Compare(firstGroupName, secondGroupName, StringComparison.OrdinalIgnoreCase);
            if (firstOrder < 0)
                return 1;
            if (secondOrder < 0)
                return -1;
            // Continuing the example, 2 > 1 returns 1, so "Wipes" sorts before "Fades".
            if (firstOrder > secondOrder)
                return 1;

            return -1;
        }

        /// <summary>
        /// Reads every Localization element whose language attribute matches the current culture
        /// name, such as "en-US", ignoring case, and adds its strings to the dictionary.
        /// </summary>
        private void ReadLocalizeFromNlot(XmlReader nlotReader)
        {
            if (nlotReader == null || nlotReader.IsEmptyElement)
                return;

            CultureInfo ci = CultureInfo.CurrentCulture;
            while (nlotReader.Read())
            {
                if (nlotReader.NodeType == XmlNodeType.Element && nlotReader.Name == "Localization")
                {
                    string langName = ci.Name;
                    string locAttr = nlotReader.GetAttribute("language");
                    if (string.Compare(langName, locAttr, StringComparison.OrdinalIgnoreCase) == 0)
                        AddStringToDictionary(nlotReader.ReadSubtree());
                }
            }
        }

        /// <summary>
        /// Adds each LocText element's id and text to the dictionary, creating the dictionary first
        /// if needed.
        /// </summary>
        private void AddStringToDictionary(XmlReader reader)
        {
            if (reader == null || reader.IsEmptyElement)
                return;

            if (_localizationDic == null)
                _localizationDic = new Dictionary<string, string>();

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && string.Compare(reader.Name, "LocText", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    string id = reader.GetAttribute("id");
                    string val = reader.ReadString();
                    // Entries with an empty id or empty text are skipped. The dictionary uses the
                    // default case-sensitive comparer, and a repeated id makes Add throw
                    // ArgumentException.
                    if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(val))
                    {
                        _localizationDic.Add(id, val);
                    }
                }
            }
        }
    }
}
