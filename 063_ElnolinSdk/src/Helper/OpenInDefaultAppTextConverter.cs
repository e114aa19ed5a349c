namespace Elnolin.Sdk.Helper
{
    using System;
    using System.Windows.Data;

    using Elnolin.Sdk.ViewModels;

    using Elnolin.Sdk.Resources;

    /// <summary>
    /// Provides text for "Open in default app"-menu item.
    /// In praxis, prepares the menu item caption for selected items.
    /// </summary>
    public class OpenInDefaultAppTextConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts strings inside current selection property into expected caption.
        /// </summary>
        /// <param name="values">The values being converted.</param>
        /// <param name="targetType">The type of converted value.</param>
        /// <param name="parameter">The converter parameter.</param>
        /// <param name="culture">The culture definition.</param>
        /// <returns>Converted multi property of type <see cref="ISelectionProvider"/> into desired string.</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string value = String.Empty;

            // Only values[1] is used; with fewer than two values, or a non-selection-provider
            // there, the caption is an empty string.
            if (values != null && values.Length >= 2)
            {
                ISelectionProvider selectionProvider = values[1] as ISelectionProvider;
                if (selectionProvider != null)
                {
                    if (selectionProvider.IsSingleSelection)
                    {
                        // A single item that can be played as video (slides allowed) or music gets
                        // the play caption; anything else is treated as a photo.
                        if (SdkBrowsingCommands.AllItemsFitForVideoPlayback(selectionProvider, true)
                            || SdkBrowsingCommands.AllItemsFitForMusicPlayback(selectionProvider))
                        {
                            value = Strings.IDS_PLAY;
                        }
                        else
                        {
                            value = Strings.IDS_VIEW_PHOTO;
                        }
                    }
                    else
                    {
                        // A multiple selection gets the plural photo caption only when every item
                        // is a photo; any mixed selection falls back to play.
                        if (SdkBrowsingCommands.AllItemsFitForPhotoViewing(selectionProvider))
                        {
                            value = Strings.IDS_VIEW_PHOTOS;
                        }
                        else
                        {
                            value = Strings.IDS_PLAY;
                        }
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetTypes">The target types.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>Never returns.</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
