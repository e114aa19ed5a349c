/*
 * Builds the "Places" panel for selected video and picture library items. It sums up their GPS
 * positions and their IPTC city, country and country code, each as a label/value list. Inspect
 * clears the output lists, groups the items' positions with CheckItemsGpsInfo and their IPTC
 * values with GetIPTCProperties, then writes rows from how many distinct groups were found. The
 * grouping dictionaries and the no-GPS key list are cleared only by Reset, so results build up
 * across Inspect calls unless Reset runs first. Editable properties are offered only when every
 * item shares one IPTC combination.
 */
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.ViewModels;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Elnolin.Helper
{
    /// <summary>
    /// Registered under the "Places" name for both video and picture media.
    /// </summary>
    [ExportItemInfoInspector("Places", MediaKind.Video)]
    [ExportItemInfoInspector("Places", MediaKind.Picture)]
    public sealed class PlacesInspector : ItemInfoInspector, IPlaceInspector, IItemEditable
    {
        /// <summary>
        /// Maps each distinct longitude/latitude pair to the file keys of the items found at it.
        /// </summary>
        private Dictionary<SearchGPSInfo, List<long>> gpsInfos = new Dictionary<SearchGPSInfo, List<long>>();
        /// <summary>
        /// Maps each distinct city/country/country-code combination to the file keys of the items
        /// that carry it.
        /// </summary>
        private Dictionary<IPTCInfo, List<long>> iptcInfos = new Dictionary<IPTCInfo, List<long>>();
        private List<long> noGpsInfoFileKeys = new List<long>();
        public List<KeyValuePair<string, string>> IPTCItemsInfo { get { return iptcItemsInfo; } }
        private List<KeyValuePair<string, string>> iptcItemsInfo = new List<KeyValuePair<string, string>>();
        private IList<EditableItem> editableProperties = new List<EditableItem>();

        /// <summary>
        /// Private, so code outside the class cannot create an instance with new.
        /// </summary>
        private PlacesInspector()
        {
        }

        public bool ShouldShowSelect { get; set; } = false;

        /// <summary>
        /// Clears only the grouping state; the display lists are cleared at the start of Inspect
        /// instead.
        /// </summary>
        public override void Reset()
        {
            noGpsInfoFileKeys = new List<long>();
            gpsInfos = new Dictionary<SearchGPSInfo, List<long>>();
            iptcInfos = new Dictionary<IPTCInfo, List<long>>();
        }

        /// <summary>
        /// Returns false only for a null argument. Any other input, even one with no library items,
        /// yields at least the GPS header and returns true.
        /// </summary>
        public override bool Inspect(IEnumerable items)
        {
            if (items == null)
            {
                return false;
            }
            ItemsInfo.Clear();
            IPTCItemsInfo.Clear();
            editableProperties.Clear();
            CheckItemsGpsInfo(items);
            // The header row is always written, followed by exactly one outcome: unknown, a single
            // position, or "various".
            AddItemInfo(ItemsInfo, Strings.IDS_GPS_INFO, null, true);
            if (gpsInfos.Count <= 0)
            {
                AddItemInfo(ItemsInfo, Strings.IDS_UNKNOWN, "", false);
            }
            else if (gpsInfos.Count == 1)
            {
                SearchGPSInfo gpsInfo = gpsInfos.Keys.First();
                // The code takes index 1 as latitude and index 0 as longitude. If the conversion
                // returns an empty list, only the header appears.
                IList<string> result = MediaInfoHelper.ConvertDegreeToCoordinates(gpsInfo.Longitude, gpsInfo.Latitude);
                if (result.Count > 0)
                {
                    AddItemInfo(ItemsInfo, Strings.IDS_GPS_LATITUDE, result[1], true);
                    AddItemInfo(ItemsInfo, Strings.IDS_GPS_LONGITUDE, result[0], true);
                }
            }
            else
            {
                AddItemInfo(ItemsInfo, Strings.IDS_VARIOUS, "", false);
            }
            GetIPTCProperties(items);
            // When no item has any IPTC value, no IPTC rows are added at all.
            if (iptcInfos.Count > 0)
            {
                if (iptcInfos.Count == 1)
                {
                    IPTCInfo info = iptcInfos.First().Key;
                    // The IPTC header is added only if at least one of the three fields has text.
                    if (!info.City.IsNullOrEmpty() || 
                        !info.Country.IsNullOrEmpty() || 
                        !info.CountryCode.IsNullOrEmpty())
                    {
                        AddItemInfo(IPTCItemsInfo, Strings.IDS_IPTC_INFO, null, true);
                    } 
                    if (!info.City.IsNullOrEmpty())
                    {
                        AddItemInfo(IPTCItemsInfo, Strings.IDS_IPTC_CITY, info.City, true);
                        // Each field shown for a single shared combination also becomes editable,
                        // with the same label as its display row.
                        editableProperties.Add(new EditableItem() 
                        { 
                            PropertyName = Strings.IDS_IPTC_CITY, 
                            PropertyKey = PropertyKeyFactory.Create(ExtendedPropertyKey.IPTCCity)
                        });
                    }
                    if (!info.Country.IsNullOrEmpty())
                    {
                        AddItemInfo(IPTCItemsInfo, Strings.IDS_IPTC_COUNTRY, info.Country, true);
                        editableProperties.Add(new EditableItem()
                        {
                            PropertyName = Strings.IDS_IPTC_COUNTRY,
                            PropertyKey = PropertyKeyFactory.Create(ExtendedPropertyKey.IPTCCountry)
                        });
                    }
                    if (!info.CountryCode.IsNullOrEmpty())
                    {
                        AddItemInfo(IPTCItemsInfo, Strings.IDS_IPTC_COUNTRY_CODE, info.CountryCode, true);
                        editableProperties.Add(new EditableItem()
                        {
                            PropertyName = Strings.IDS_IPTC_COUNTRY_CODE,
                            PropertyKey = PropertyKeyFactory.Create(ExtendedPropertyKey.IPTCCountryCode)
                        });
                    }
                } else
                {
                    // Several different combinations produce one summary row and no editable
                    // properties.
                    AddItemInfo(IPTCItemsInfo, Strings.IDS_IPTC_INFO, Strings.IDS_VARIOUS, true);
                }
            }
            return true;
        }

        private void GetIPTCProperties(IEnumerable items)
        {
            if (items.IsNullOrEmpty())
            {
                return;
            }
            // Only LibraryItemViewModel items can supply file keys; with none, nothing is grouped.
            IEnumerable<LibraryItemViewModel> libraryItems = items.OfType<LibraryItemViewModel>();
            if (libraryItems.IsNullOrEmpty())
            {
                return;
            }
            IPropertyKey[] iptcKeys = new IPropertyKey[] {
                                        PropertyKeyFactory.Create(ExtendedPropertyKey.IPTCCity),
                                        PropertyKeyFactory.Create(ExtendedPropertyKey.IPTCCountry),
                                        PropertyKeyFactory.Create(ExtendedPropertyKey.IPTCCountryCode)
                                        };
            // Properties are fetched for the IMediaItem items, and each container is paired by
            // position with the LibraryItemViewModel at the same index. This pairing holds only if
            // both filtered sequences list the same items in the same order.
            IEnumerable<IPropertyContainer> propsSet = GetManyProperties(items.OfType<IMediaItem>(), iptcKeys);
            if ( !propsSet.IsNullOrEmpty() )
            {
                int index = 0;
                foreach (var propSet in propsSet)
                {
                    var city = propSet.TryGetObject(iptcKeys[0]);
                    var country = propSet.TryGetObject(iptcKeys[1]);
                    var countryCode = propSet.TryGetObject(iptcKeys[2]);
                    string iptcCity = null;
                    string iptcCountry = null;
                    string iptcCountryCode = null;
                    if (city != null)
                    {
                        iptcCity = city.ToString();
                    }
                    if (country != null)
                    {
                        iptcCountry = country.ToString();
                    }
                    if (countryCode != null)
                    {
                        iptcCountryCode = countryCode.ToString();
                    }
                    // Matches groups by comparing the three strings rather than by dictionary key.
                    // If nothing matches, the default pair has a null Key.
                    var info = iptcInfos.FirstOrDefault(pair => pair.Key.City == iptcCity && pair.Key.Country == iptcCountry && pair.Key.CountryCode == iptcCountryCode);
                    if (info.Key != null)
                    {
                        info.Value.Add(libraryItems.ElementAt(index).FileKey);
                    }
                    else if (iptcCity != null || iptcCountry != null || iptcCountryCode != null)
                    {
                        IPTCInfo iptcInfo = new IPTCInfo() { City = iptcCity, Country = iptcCountry, CountryCode = iptcCountryCode };
                        List<long> fileKeys = new List<long>() { libraryItems.ElementAt(index).FileKey };
                        iptcInfos.Add(iptcInfo, fileKeys);
                    }
                    index++;
                }
            }
        }

        private void CheckItemsGpsInfo(IEnumerable items)
        {
            if (items.IsNullOrEmpty())
            {
                return;
            }
            IEnumerable<LibraryItemViewModel> libraryItems = items.OfType<LibraryItemViewModel>();
            if (libraryItems.IsNullOrEmpty())
            {
                return;
            }
            foreach (LibraryItemViewModel item in libraryItems)
            {
                if (!item.IsGPSInfoValid)
                {
                    noGpsInfoFileKeys.Add(item.FileKey);
                }
                else
                {
                    // Positions are grouped only on exact equality of both coordinates; even a
                    // tiny difference starts a new group.
                    var info = gpsInfos.FirstOrDefault(pair => pair.Key.Longitude == item.Longitude && pair.Key.Latitude == item.Latitude);
                    if (info.Key != null)
                    {
                        info.Value.Add(item.FileKey);
                    }
                    else
                    {
                        // The key keeps the file key of the first item seen at this position.
                        SearchGPSInfo gpsInfo = new SearchGPSInfo() { Longitude = item.Longitude, Latitude = item.Latitude, FileKey = item.FileKey };
                        List<long> fileKeys = new List<long>() { item.FileKey };
                        gpsInfos.Add(gpsInfo, fileKeys);
                    }
                }
            }
            // The select option is hidden when every item shares one position and none lacks GPS,
            // or when no item has GPS at all. For example, three items with two at the same point
            // and one without GPS give one group and one missing key, which is not three, so the
            // option is shown.
            if ((gpsInfos.Count == 1 && noGpsInfoFileKeys.Count == 0) || noGpsInfoFileKeys.Count == libraryItems.Count())
            {
                ShouldShowSelect = false;
            } else
            {
                ShouldShowSelect = true;
            }      
        }

        public string RenameFileName { get { return renameFileName; } }
        public string OpenFilePath { get { return openFilePath; } }
        private string renameFileName;
        private string openFilePath;

        /// <summary>
        /// Filled by Inspect only when a single IPTC combination exists; it is empty after any
        /// Inspect call that finds several combinations or none.
        /// </summary>
        public IEnumerable<EditableItem> EditableProperties
        {
            get { return editableProperties; }
        }

        /// <summary>
        /// Always false for this inspector.
        /// </summary>
        public bool IsFirstOnly { get { return false; } }
    }
}
