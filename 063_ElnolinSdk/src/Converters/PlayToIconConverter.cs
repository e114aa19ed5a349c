/*
 * Chooses the Play To button image for a multi-binding from a PlayToViewModel plus mouse-over and
 * checked flags. Convert reduces the flags to a state key, or takes the key from the parameter.
 * Icon then picks an animated frame sequence while the model is busy and play-to is possible, and
 * a single image otherwise. The selected device decides between the local-PC set and the green
 * external-device set. Each set is a static dictionary from state key to a resource path that
 * receives the pack application prefix, and any exception during conversion is traced and turns
 * into null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

using Ellemex.Framework.MediaLibrary.Helper;
using MediaController.PlayTo;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.Helper;
using System.Windows;

namespace Elnolin.Sdk.Converters
{
    public class PlayToIconConverter : IMultiValueConverter
    {
        /// <summary>
        /// Static images for the local PC, keyed by the state names that Convert produces or
        /// receives as its parameter.
        /// </summary>
        private static readonly Dictionary<String, object> iconsLocalPC = new Dictionary<String, object>
        {
            { "default", "/MediaHub.Sdk;Component/Resources/Icons/PlayTo/icon_play_to_24.png" },
            { "disabled", "/MediaHub.Sdk;Component/Resources/Icons/PlayTo/icon_play_to_24_disabled.png" },
            { "hover", "/MediaHub.Sdk;Component/Resources/Icons/PlayTo/icon_play_to_24_highlighted.png" },
            { "checked", "/MediaHub.Sdk;Component/Resources/Icons/PlayTo/icon_play_to_24.png" }
        };

        /// <summary>
        /// Same keys as the local set, pointing to the green variants used for an external device.
        /// </summary>
        private static readonly Dictionary<String, object> iconsExternalDevice = new Dictionary<String, object>
        {
            { "default", "/MediaHub.Sdk;Component/Resources/Icons/PlayTo/icon_play_to_24_green.png" },
            { "disabled", "/MediaHub.Sdk;Component/Resources/Icons/PlayTo/icon_play_to_24_green_disabled.png" },
            { "hover", "/MediaHub.Sdk;Component/Resources/Icons/PlayTo/icon_play_to_24_green_highlighted.png" },
            { "checked", "/MediaHub.Sdk;Component/Resources/Icons/PlayTo/icon_play_to_24_green.png" }
        };

        /// <summary>
        /// The animated sets store only the first frame's path, and AnimatedIcon derives the other
        /// frames by replacing the _1_ segment; the disabled key reuses the default frames.
        /// </summary>
        private static readonly Dictionary<String, object> iconsLocalPCAnimated = new Dictionary<String, object>
        {
            { "default", "/MediaHub.Sdk;Component/Resources/Icons/PlayTo/play_to_tv_animation_turquois_1_24.png" },
            { "disabled", "/MediaHub.Sdk;Component/Resources/Icons/PlayTo/play_to_tv_animation_turquois_1_24.png" },
            { "hover", "/MediaHub.Sdk;Component/Resources/Icons/PlayTo/play_to_tv_animation_turquois_1_24_hover.png" },
            { "checked", "/MediaHub.Sdk;Component/Resources/Icons/PlayTo/play_to_tv_animation_turquois_1_24.png" }
        };

        private static readonly Dictionary<String, object> iconsExternalDeviceAnimated = new Dictionary<String, object>
        {
            { "default", "/MediaHub.Sdk;Component/Resources/Icons/PlayTo/play_to_tv_animation_green_1_24.png" },
            { "disabled", "/MediaHub.Sdk;Component/Resources/Icons/PlayTo/play_to_tv_animation_green_1_24.png" },
            { "hover", "/MediaHub.Sdk;Component/Resources/Icons/PlayTo/play_to_tv_animation_green_1_24_hover.png" },
            { "checked", "/MediaHub.Sdk;Component/Resources/Icons/PlayTo/play_to_tv_animation_green_1_24.png" }
        };

        #region Public Methods

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Five values are expected: the view model at index 0 and the flags at indexes 3
                // and 4; indexes 1 and 2 are not read here.
                if (values == null || values.Length < 5)
                {
                    return null;
                }

                PlayToViewModel playTo = values[0] as PlayToViewModel;
                if (playTo == null)
                {
                    return null;
                }

                // ignore input from hover, use input from trigger
                bool isMouseOver = false;
                // A missing or non-bool flag counts as false.
                if (values[3] is bool)
                {
                    isMouseOver = (bool) values[3];
                }

                bool isChecked = false;
                if (values[4] is bool)
                {
                    isChecked = (bool) values[4];
                }

                // While play-to is temporarily disabled, the mouse-over flag is dropped, so
                // without a parameter the state becomes disabled whatever the checked flag says.
                if (playTo.IsPlayToDisabledTemporarily)
                {
                    isMouseOver = false;
                }

                // An explicit parameter takes precedence over the flags. Without one, not hovered
                // gives disabled, hovered and checked gives hover, and hovered but unchecked gives
                // default. The checked key is reachable only through the parameter.
                if (parameter == null)
                {
                    if (!isMouseOver)
                    {
                        parameter = "disabled";
                    }
                    else if (isChecked)
                    {
                        parameter = "hover";
                    }
                    else
                    {
                        parameter = "default";
                    }
                }

                // A parameter that isn't a string becomes null, and an unknown key is absent from
                // the dictionaries; both throw in the lookup and end in the catch below.
                return Icon(playTo, parameter as String);

            }
            catch (Exception ex)
            {
                // Returning null leaves the bound property without an image rather than letting
                // the exception reach the binding engine.
                MHStackTrace.Instance.Trace(ex);
                return null;
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "culture")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "parameter")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "value")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "targetType")]
        public object ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private static Image Icon(PlayToViewModel playTo, String parameter)
        {
            Image image;
            // Both conditions are needed for animation; a busy model whose play-to is not possible
            // shows the static icon.
            if (playTo.IsBusy && playTo.IsPlayToPossible)
            {
                image = AnimatedIcon(playTo.SelectedItem, parameter);
            }
            else
            {
                image = StaticIcon(playTo.SelectedItem, parameter);
            }

            // Width is fixed at 24 whichever kind of image was created.
            image.Width = 24;

            return image;
        }

        private static Image AnimatedIcon(IPlayToDeviceItem device, String parameter)
        {
            object value;

            // A null device counts as local here, whereas StaticIcon sends a null device to the
            // external set.
            if (device == null || device.IsLocal)
            {
                value = iconsLocalPCAnimated[parameter];
            }
            else
            {
                value = iconsExternalDeviceAnimated[parameter];
            }

            // Splitting at _1_ yields the part before the frame number and the suffix, so the path
            // must contain _1_ exactly once. Example: ...animation_green_1_24_hover.png splits
            // into ...animation_green and 24_hover.png.
            String[] values = ("pack://application:,,," + (value as String)).Split(new String[]{"_1_"}, StringSplitOptions.None);

            List<Uri> sourceUris = new List<Uri>();
            // Builds eight frame URIs in display order, for example ..._1_24.png through
            // ..._8_24.png.
            for (int i = 1; i <= 8; i++)
            {
                String xamlPath = values[0] + "_" + i.ToString(CultureInfo.InvariantCulture) + "_" + values[1];
                sourceUris.Add(new Uri(xamlPath));
            }

            // AnimatedImage used because of support for different timing
            // Timing for first frame can be over 2 seconds, for the next ones should be 0.05, so that animation does not look so delayed
            Image image = new AnimatedImage { SourceUris = sourceUris };
            return image;
        }

        private static Image StaticIcon(IPlayToDeviceItem selectedDevice, String parameter)
        {
            object value;

            // Only a non-null local device gets the PC set, so with no selected device the
            // external-device images are shown.
            if (selectedDevice != null && selectedDevice.IsLocal)
            {
                value = iconsLocalPC[parameter];
            }
            else
            {
                value = iconsExternalDevice[parameter];
            }

            Uri uri = new Uri("pack://application:,,," + (value as String));

            // AnimatedImage used because no performance issues when decoding 96px vs 24px icons and downscaling it with bicubic 
            Image image = new AnimatedImage { UriSource = uri };
            return image;
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "value")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "targetType")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "culture")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "parameter")]
        object[] System.Windows.Data.IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
