/*
 * Models one share for display. ShareItemViewModel holds the share's identifiers, its name and
 * source, and the library items in it. It also derives two display values: a "created" caption
 * read from a timestamp-style name, and a thumbnail taken from the first item. The thumbnail
 * getter subscribes to collection and item change events, so the view gets a fresh Thumbnail
 * notification when items arrive or the first item's image loads. FileToShare pairs a library File
 * with a share id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.MediaLibrary.LibraryConfiguration;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using File = Ellemex.Framework.MediaLibrary.File;
using Ellemex.Framework.Xml;

namespace Elnolin.ViewModels
{
    using Elnolin.Helper;

    public class ShareItemViewModel : Sdk.ViewModels.ViewModelBase
    {
        public long ShareKey
        {
            get;
            set;
        }

        public string ShareId
        {
            get;
            set;
        }

        public string ShareLink
        {
            get;
            set;
        }

        public string ShareName
        {
            get;
            set;
        }

        public string ShareFrom
        {
            get;
            set;
        }

        /// <summary>
        /// Exposed through Items as an IList, so callers fill it directly, and adding items raises
        /// the CollectionChanged event that Thumbnail may be listening to.
        /// </summary>
        private ObservableCollection<Sdk.ViewModels.LibraryItemViewModel> items = new ObservableCollection<Sdk.ViewModels.LibraryItemViewModel>();

        /// <summary>
        /// An empty name gives an empty string. Otherwise the name is read as a UTC timestamp and
        /// shown in local time in the "created" caption.
        /// </summary>
        public string ShareDescription
        {
            get
            {
                if (string.IsNullOrEmpty(ShareName))
                {
                    return string.Empty;
                }
                DateTime time = DateTime.MinValue;
                try
                {
                    string shareName = ShareName;
                    // A name with exactly three dots, such as the shape "yyyy-MM-dd hh.mm.ss.fff
                    // UTC", has its last dot-separated part up to " UTC" removed so it matches the
                    // parse format. If such a name lacks " UTC", IndexOf gives -1, Substring
                    // throws, and the catch below falls back to the raw name.
                    if (shareName.Split('.').Length == 4)
                    {
                        int lastIndexofDot = shareName.LastIndexOf('.');
                        int indexUTC = shareName.IndexOf(" UTC", StringComparison.OrdinalIgnoreCase);
                        shareName = shareName.Substring(0, lastIndexofDot) + shareName.Substring(indexUTC, shareName.Length - indexUTC);
                    }
                    if (DateTime.TryParseExact(shareName, "yyyy-MM-dd hh.mm.ss UTC", null,
                                    System.Globalization.DateTimeStyles.AssumeUniversal, out time))
                    {
                        return string.Format(System.Globalization.CultureInfo.CurrentCulture, Sdk.Resources.Strings.IDS_SEND_IT_CREATED, time.ToLocalTime());
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError(ex.Message);
                    MHStackTrace.Instance.Trace(ex);
                }

                // Reached when parsing fails or throws, and puts the raw name into the same
                // caption.
                return string.Format(System.Globalization.CultureInfo.CurrentCulture, Sdk.Resources.Strings.IDS_SEND_IT_CREATED, ShareName);
            }
        }

        public IList<Sdk.ViewModels.LibraryItemViewModel> Items
        {
            get
            {
                return items;
            }
        }

        /// <summary>
        /// With no items, it subscribes to CollectionChanged and returns the default thumbnail.
        /// Once items exist, it drops that subscription and returns the first item's thumbnail. If
        /// that is still the item's default image, it listens to that item's PropertyChanged so a
        /// later thumbnail load raises Thumbnail again.
        /// </summary>
        public virtual ImageSource Thumbnail
        {
            get
            {
                if (Items.IsNullOrEmpty())
                {
                    items.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(items_CollectionChanged);
                    return ImageProvider.DefaultThumbnail;
                }
                items.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(items_CollectionChanged);

                ImageSource source = Items[0].Thumbnail;
                if ((object)source == (object)Items[0].DefaultThumbnail)
                {
                    Items[0].PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ShareItemViewModel_PropertyChanged);
                    return source;
                }
                Items[0].PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ShareItemViewModel_PropertyChanged);
                return source;
            }
        }

        /// <summary>
        /// Any change to the items list prompts the view to read Thumbnail again.
        /// </summary>
        void items_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ReportPropertyChanged("Thumbnail");
        }

        /// <summary>
        /// Only the first item's Thumbnail changes are passed on, and other property changes are
        /// ignored.
        /// </summary>
        void ShareItemViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Thumbnail")
                ReportPropertyChanged("Thumbnail");
        }
    }
    public class FileToShare
    {
        public File File { get; set; }
        public long ShareId { get; set; }
    }
}
