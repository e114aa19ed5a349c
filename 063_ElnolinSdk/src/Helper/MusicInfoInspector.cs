namespace Elnolin.Sdk.Helper
{
    using System;
    using System.Collections;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    using Ellemex.Framework.SmmContracts.MediaLibrary;

    using Elnolin.Sdk.Resources;
    using Elnolin.Sdk.ViewModels;

    /// <summary>
    /// The general information of one music item: name, title, album, year, duration, size, type
    /// and where it is stored (a device's location as <see cref="ItemInfoInspector.AddDeviceRelatedInfo"/> gives it, else the
    /// URI). Several items show nothing.
    /// </summary>
    public class MusicInfoInspector : ItemInfoInspector
    {
        public override void Reset()
        {
            ItemsInfo.Clear();
        }

        public override bool Inspect(IEnumerable items)
        {
            ItemsInfo.Clear();
            var mediaItems = items == null ? new IMediaItem[0] : items.OfType<IMediaItem>().Take(2).ToArray();
            if (mediaItems.Length != 1)
            {
                return false;
            }

            var item = mediaItems[0];
            AddItemInfo(ItemsInfo, Strings.IDS_FILE_NAME, item.FileName);
            AddItemInfo(ItemsInfo, Strings.IDS_FILE_TITLE, item.Title);
            AddItemInfo(ItemsInfo, Strings.IDS_ALBUM, item.Album);
            if (item.ProductionYear > 0)
            {
                AddItemInfo(ItemsInfo, Strings.IDS_YEAR, item.ProductionYear.ToString(CultureInfo.CurrentCulture));
            }

            if (item.Duration > TimeSpan.Zero)
            {
                AddItemInfo(ItemsInfo, Strings.IDS_DURATION, item.Duration.ToString(@"h\:mm\:ss", CultureInfo.CurrentCulture));
            }

            AddItemInfo(ItemsInfo, Strings.IDS_FILE_SIZE, FormatValueHelper.FormatFileSize(item.FileSize));
            if (item.MimeType != null)
            {
                AddItemInfo(ItemsInfo, Strings.IDS_FILE_TYPE, item.MimeType.Substring(item.MimeType.IndexOf("/", StringComparison.Ordinal) + 1).ToUpperInvariant());
            }

            if (item.Uri != null)
            {
                AddItemInfo(ItemsInfo, Strings.IDS_STORAGE_LOCATION, item.Uri.IsFile ? item.Uri.LocalPath : AddDeviceRelatedInfo(item) ?? item.Uri.OriginalString);
            }

            return ItemsInfo.Count > 0;
        }
    }
}
