/*
 * Builds video and audio stream rows (aspect ratio, video bitrate, frame rate, audio bitrate and
 * channel count) for a selection of audio-visual items. Inspect runs two passes through
 * GetEqualProperties, first with StreamTypeVideo and then with StreamTypeAudio. Each pass has its
 * own saved list, propertyValueSet or audioValueSet. On the first call after Reset, any non-null
 * value is shown. Afterwards a row is shown only if its value also equals the one from the
 * previous call. isFirstCompare is set only at the end of the audio pass, so both passes of that
 * first call use the first-call rule.
 */
namespace Elnolin.Sdk.Helper
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using IPropertyKey = Ellemex.Framework.SmmContracts.IPropertyKey;

    using Ellemex.Framework.MediaLibrary;
    using Ellemex.Framework.SmmBasics;
    using Ellemex.Framework.SmmContracts;
    using Ellemex.Framework.SmmContracts.MediaLibrary;

    using Ellemex.Library.Extensions;

    using Elnolin.Sdk.Attributes;
    using Elnolin.Sdk.Resources;
    using Elnolin.Sdk.ViewModels;

    /// <summary>
    /// VideoExtensionInspector definition.
    /// </summary>
    [ExportItemInfoInspector("VideoExtension", MediaKind.AudioVisual)]
    public sealed class VideoExtensionInspector : ItemInfoInspector
    {
        /// <summary>
        /// Known aspect ratios with their labels. A stream's ratio matches an entry when it lies
        /// within 0.0001 of the entry's key, so 1.7777 matches 16:9.
        /// </summary>
        private IList<KeyValuePair<double, string>> double2Fraction = new List<KeyValuePair<double, string>>
        {
           new KeyValuePair<double, string>(1.5, "3:2"),
           new KeyValuePair<double, string>(4.0 / 3, "4:3"),
           new KeyValuePair<double, string>(16.0 / 9, "16:9")
        };

        /// <summary>
        /// Video values from the previous Inspect, indexed like the video keySet.
        /// </summary>
        private IList<object> propertyValueSet;

        /// <summary>
        /// Audio values from the previous Inspect: index 0 is bitrate and index 1 is channel count.
        /// </summary>
        private IList<object> audioValueSet;

        private bool isFirstCompare = false;

        /// <summary>
        /// Resets the ItemInfo.
        /// </summary>
        public override void Reset()
        {
            propertyValueSet = new List<object>();
            audioValueSet = new List<object>();
            isFirstCompare = false;
        }

        /// <summary>
        /// Inspects ItemInfo by specified items.
        /// </summary>
        /// <param name="items">The media items.</param>
        /// <returns>if ItemInfo was inspected</returns>
        public override bool Inspect(IEnumerable items)
        {
            if (items.IsNullOrEmpty())
            {
                return false;
            }

            ItemsInfo.Clear();

            IEnumerable<IMediaItem> localItems = items.Cast<IMediaItem>();

            // Indexes are 0 aspect ratio, 1 bitrate, 2 frame rate and 3 frame size. Frame size has
            // no row or showInfo slot of its own and is read only as the aspect-ratio fallback.
            IPropertyKey[] keySet = new IPropertyKey[]
            {
                PropertyKeyFactory.Create(PredefinedPropertyKey.MediaStreamInfoAspectRatio),
                PropertyKeyFactory.Create(PredefinedPropertyKey.MediaStreamInfoBitrateInt),
                PropertyKeyFactory.Create(PredefinedPropertyKey.MediaStreamInfoFrameRateDouble),
                PropertyKeyFactory.Create(PredefinedPropertyKey.MediaStreamInfoFrameSize)
            };

            // Property Comparison
            bool[] showInfo = new bool[3];
            IList<object> valueSet = GetEqualProperties(localItems, StreamTypeVideo, keySet);
            // The flag is deliberately not set here. The audio pass below must still see the
            // first-call state.
            if (!isFirstCompare)
            {
                showInfo[0] = valueSet[0] != null;
                showInfo[1] = valueSet[1] != null;
                showInfo[2] = valueSet[2] != null;
            }
            else
            {
                showInfo[0] = valueSet[0] != null && propertyValueSet[0] != null && propertyValueSet[0].Equals(valueSet[0]);
                showInfo[1] = valueSet[1] != null && propertyValueSet[1] != null && propertyValueSet[1].Equals(valueSet[1]);
                showInfo[2] = valueSet[2] != null && propertyValueSet[2] != null && propertyValueSet[2].Equals(valueSet[2]);
            }

            propertyValueSet = valueSet.ToList();

            if (showInfo[0])
            {
                double? value = valueSet[0] as double?;
                if (value.HasValue)
                {
                    bool isCurrent = false;
                    // Only the first matching table entry is added, after which the loop stops.
                    foreach (KeyValuePair<double, string> pair in double2Fraction)
                    {
                        if (System.Math.Abs(pair.Key - value.Value) < 0.0001)
                        {
                            AddItemInfo(ItemsInfo, Strings.IDS_ASPECT_RATIO, pair.Value, true);
                            isCurrent = true;
                            break;
                        }
                    }

                    // When no table entry matches, the ratio is derived from the frame size by
                    // dividing both sides by 10 until either side drops below 20. For example,
                    // 1920x1080 becomes 192x108, then 19x10, giving "19:10". Division is integer,
                    // so digits are truncated.
                    if (!isCurrent)
                    {
                        Dimension? dimension = valueSet[3] as Dimension?;
                        if (dimension.HasValue)
                        {
                            int width = dimension.Value.Width;
                            int height = dimension.Value.Height;
                            while (width >= 20 && height >= 20)
                            {
                                width /= 10;
                                height /= 10;
                            }

                            AddItemInfo(ItemsInfo, Strings.IDS_ASPECT_RATIO, width.ToString(CultureInfo.CurrentCulture) + ":" + height.ToString(CultureInfo.CurrentCulture), true);
                        }
                    }
                }
            }

            if (showInfo[1])
            {
                int? value = valueSet[1] as int?;
                if (value.HasValue)
                {
                    AddItemInfo(ItemsInfo, Strings.IDS_BITRATE, Helper.FormatValueHelper.FormatBitrate(value.Value), true);
                }
            }

            if (showInfo[2])
            {
                double? value = valueSet[2] as double?;
                if (value.HasValue)
                {
                    // The "##" format rounds to a whole number, so 29.97 frames per second shows
                    // as "30".
                    AddItemInfo(ItemsInfo, Strings.IDS_FRAMERATE, string.Format(CultureInfo.CurrentCulture, "{0:##} {1}", value.Value, Strings.IDS_FRAMERATE_FORMAT), true);
                }
            }

            // Audio Property
            keySet = new IPropertyKey[]
            {
                PropertyKeyFactory.Create(PredefinedPropertyKey.MediaStreamInfoBitrateInt),
                PropertyKeyFactory.Create(PredefinedPropertyKey.MediaStreamInfoAudioChannelCount)
            };

            valueSet = GetEqualProperties(localItems, StreamTypeAudio, keySet);
            if (!isFirstCompare)
            {
                // Set only after both passes, so later calls compare both video and audio values
                // against the previous ones.
                isFirstCompare = true;
                showInfo[0] = valueSet[0] != null;
                showInfo[1] = valueSet[1] != null;
            }
            else
            {
                showInfo[0] = valueSet[0] != null && audioValueSet[0] != null && audioValueSet[0].Equals(valueSet[0]);
                showInfo[1] = valueSet[1] != null && audioValueSet[1] != null && audioValueSet[1].Equals(valueSet[1]);
            }

            // A copy of the audio values is saved for the next call's comparison.
            audioValueSet = valueSet.ToList();

            if (showInfo[0])
            {
                int? value = valueSet[0] as int?;
                if (value.HasValue)
                {
                    AddItemInfo(ItemsInfo, Strings.IDS_AUDIO_BITRATE, Helper.FormatValueHelper.FormatBitrate(value.Value), true);
                }
            }

            if (showInfo[1])
            {
                int? value = valueSet[1] as int?;
                if (value.HasValue)
                {
                    // The channel count is inserted into a localized format string rather than
                    // shown as a bare number.
                    AddItemInfo(ItemsInfo, Strings.IDS_AUDIO_CHANNEL, string.Format(CultureInfo.CurrentCulture, Strings.IDS_AUDIO_CHANNEL_FORMATTER, value), true);
                }
            }

            return true;
        }
    }
}
