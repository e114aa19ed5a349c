namespace Elnolin.Sdk.Helper
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using Ellemex.Framework.SmmBasics;
    using Ellemex.Framework.SmmContracts;
    using Ellemex.Framework.SmmContracts.MediaLibrary;

    using Elnolin.Sdk.Resources;
    using Elnolin.Sdk.ViewModels;

    /// <summary>
    /// The audio stream values (bitrate, channels) that all the given music items share.
    /// </summary>
    public sealed class MusicExtensionInspector : ItemInfoInspector
    {
        private readonly IPropertyKey[] keySet = new IPropertyKey[]
        {
            PropertyKeyFactory.Create(PredefinedPropertyKey.MediaStreamInfoBitrateInt),
            PropertyKeyFactory.Create(PredefinedPropertyKey.MediaStreamInfoAudioChannelCount)
        };

        public override void Reset()
        {
            ItemsInfo.Clear();
        }

        public override bool Inspect(IEnumerable items)
        {
            ItemsInfo.Clear();
            var mediaItems = items == null ? new List<IMediaItem>() : items.OfType<IMediaItem>().ToList();
            if (mediaItems.Count == 0)
            {
                return false;
            }

            IList<object> valueSet = GetEqualProperties(mediaItems, StreamTypeAudio, keySet);
            var bitrate = valueSet[0] as int?;
            if (bitrate.HasValue)
            {
                AddItemInfo(ItemsInfo, Strings.IDS_AUDIO_BITRATE, FormatValueHelper.FormatBitrate(bitrate.Value), true);
            }

            var channels = valueSet[1] as int?;
            if (channels.HasValue)
            {
                AddItemInfo(ItemsInfo, Strings.IDS_AUDIO_CHANNEL, string.Format(CultureInfo.CurrentCulture, Strings.IDS_AUDIO_CHANNEL_FORMATTER, channels), true);
            }

            return ItemsInfo.Count > 0;
        }
    }
}
