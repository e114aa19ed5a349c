/*
 * Builds the camera rows (model, exposure time, f-number and ISO speed) shown for a selection of
 * image or audio-visual items. Inspect clears ItemsInfo, fetches one value per key through
 * GetEqualProperties, decides per row whether to show it, then formats and adds the shown rows. On
 * the first Inspect after Reset, any non-null value is shown. On later calls, a row appears only
 * if its value also equals the one saved from the previous call in propertyValueSet.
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
    /// PhotoExtensionInspector definition.
    /// </summary>
    [ExportItemInfoInspector("PhotoExtension", MediaKind.Image)]
    [ExportItemInfoInspector("PhotoExtension", MediaKind.AudioVisual)]
    public sealed class PhotoExtensionInspector : ItemInfoInspector
    {
        /// <summary>
        /// The order here fixes the index used by valueSet, propertyValueSet and showInfo: 0 is
        /// camera model, 1 exposure time, 2 f-number and 3 ISO speed.
        /// </summary>
        private IPropertyKey[] keySet = new IPropertyKey[]
        {
            PropertyKeyFactory.Create(PredefinedPropertyKey.ImageCameraModel),
            PropertyKeyFactory.Create(PredefinedPropertyKey.ImageExposureTime),
            PropertyKeyFactory.Create(PredefinedPropertyKey.ImageFNumber),
            PropertyKeyFactory.Create(PredefinedPropertyKey.ImageISOSpeed)
        };

        /// <summary>
        /// Values from the previous Inspect call, compared position by position against the current
        /// ones.
        /// </summary>
        private IList<object> propertyValueSet;

        /// <summary>
        /// False until the first Inspect after Reset, and it selects which rule decides whether a
        /// row is shown.
        /// </summary>
        private bool isFirstCompare;

        /// <summary>
        /// Gets a value indicating whether [is preferential inspector].
        /// </summary>
        public override bool IsPreferentialInspector
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Resets the ItemInfo.
        /// </summary>
        public override void Reset()
        {
            // Returns to the first-compare state, so the next Inspect shows any non-null value
            // without comparing it to earlier ones.
            propertyValueSet = new List<object>();
            isFirstCompare = false;
        }

        /// <summary>
        /// Inspects ItemInfo by specified items.
        /// </summary>
        /// <param name="items">The media items.</param>
        /// <returns>is updated.</returns>
        public override bool Inspect(IEnumerable items)
        {
            // A null or empty selection returns false and leaves ItemsInfo as it was.
            if (items.IsNullOrEmpty())
            {
                return false;
            }

            // Cleared before rebuilding so rows from an earlier selection do not remain.
            ItemsInfo.Clear();

            IEnumerable<IMediaItem> localItems = items.Cast<IMediaItem>();

            bool[] showInfo = new bool[4];
            IList<object> valueSet = GetEqualProperties(localItems, string.Empty, this.keySet);

            if (!isFirstCompare)
            {
                isFirstCompare = true;
                showInfo[0] = valueSet[0] != null;
                showInfo[1] = valueSet[1] != null;
                showInfo[2] = valueSet[2] != null;
                showInfo[3] = valueSet[3] != null;
            }
            else
            {
                showInfo[0] = valueSet[0] != null && propertyValueSet[0] != null && propertyValueSet[0].Equals(valueSet[0]);
                showInfo[1] = valueSet[1] != null && propertyValueSet[1] != null && propertyValueSet[1].Equals(valueSet[1]);
                showInfo[2] = valueSet[2] != null && propertyValueSet[2] != null && propertyValueSet[2].Equals(valueSet[2]);
                showInfo[3] = valueSet[3] != null && propertyValueSet[3] != null && propertyValueSet[3].Equals(valueSet[3]);
            }

            // A copy is kept so that the next call compares against this call's values.
            propertyValueSet = valueSet.ToList();

            if (showInfo[0])
            {
                AddItemInfo(ItemsInfo, Strings.IDS_CAMERA_MODEL, valueSet[0].ToString(), true);
            }

            if (showInfo[1])
            {
                double? value = valueSet[1] as double?;
                // The positive check prevents a division by zero. The time in seconds is shown as
                // its reciprocal truncated to an int, so 0.004 gives 250.
                if (value.HasValue && value.Value > 0)
                {
                    AddItemInfo(ItemsInfo, Strings.IDS_EXPOSURE_TIME, string.Format(CultureInfo.CurrentCulture, Strings.IDS_EXPOSURE_TIME_FORMATTER, (int)(1 / value)), true);
                }
            }

            if (showInfo[2])
            {
                double? value = valueSet[2] as double?;
                if (value.HasValue)
                {
                    // Values of 10 or more lose their decimals, so 11.0 gives "11". Smaller values
                    // keep at most one decimal, so 2.8 gives "2.8" and 4.0 gives "4".
                    string formatter = value.Value >= 10 ? "{0:0}" : "{0:0.#}";
                    AddItemInfo(ItemsInfo, Strings.IDS_F_STOP, string.Format(CultureInfo.CurrentCulture, Strings.IDS_F_STOP_FORMATTER, string.Format(CultureInfo.CurrentCulture, formatter, value)), true);
                }
            }

            if (showInfo[3])
            {
                AddItemInfo(ItemsInfo, Strings.IDS_ISO_SENSITIVITY, valueSet[3].ToString(), true);
            }

            return true;
        }
    }
}
