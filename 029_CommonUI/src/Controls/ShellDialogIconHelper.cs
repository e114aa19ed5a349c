/*
 * Shows a titled frame's icon in whichever of two template parts fits. URIs ending in .svg in any
 * case go to the SvgViewbox, and other URIs load as a bitmap in the Image. A null DialogIcon binds
 * the Image to a themed default resource. In each case the part that is not used is collapsed. If
 * the template has neither part, nothing changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using SharpVectors.Converters;

namespace CommonUI.Controls
{
    internal static class ShellDialogIconHelper
    {
        /// <summary>
        /// This key is bound dynamically, so the default icon follows replacements of that
        /// resource.
        /// </summary>
        private const string DialogIconKey = "Ui.Dialog.DefaultIcon";

        public static void Apply(ShellDialogTitledFrame frame)
        {
            if (frame == null)
                return;

            Image bitmapImage = ShellDialogFrameParts.FindDialogIconImage(frame);
            SvgViewbox svgIcon = ShellDialogFrameParts.FindDialogIconSvg(frame);
            // Either part alone may be missing; each Show method null-checks both parts.
            if (bitmapImage == null && svgIcon == null)
                return;

            Uri icon = frame.DialogIcon;
            if (icon != null)
            {
                if (IsSvgUri(icon))
                {
                    ShowSvg(bitmapImage, svgIcon, icon);
                }
                else
                {
                    ShowBitmap(bitmapImage, svgIcon, icon);
                }

                return;
            }

            ShowDefault(bitmapImage, svgIcon);
        }

        private static void ShowSvg(Image bitmapImage, SvgViewbox svgIcon, Uri source)
        {
            if (bitmapImage != null)
                bitmapImage.Visibility = Visibility.Collapsed;

            if (svgIcon != null)
            {
                svgIcon.Source = source;
                svgIcon.Visibility = Visibility.Visible;
            }
        }

        private static void ShowBitmap(Image bitmapImage, SvgViewbox svgIcon, Uri source)
        {
            if (svgIcon != null)
                svgIcon.Visibility = Visibility.Collapsed;

            if (bitmapImage != null)
            {
                bitmapImage.Visibility = Visibility.Visible;
                bitmapImage.Source = CreateBitmapImage(source);
            }
        }

        private static void ShowDefault(Image bitmapImage, SvgViewbox svgIcon)
        {
            if (svgIcon != null)
                svgIcon.Visibility = Visibility.Collapsed;

            if (bitmapImage != null)
            {
                bitmapImage.Visibility = Visibility.Visible;
                // SetResourceReference binds to the key rather than copying the current image,
                // unlike the bitmap path.
                bitmapImage.SetResourceReference(Image.SourceProperty, DialogIconKey);
            }
        }

        private static bool IsSvgUri(Uri uri)
        {
            // Only the original string's ending is tested, so "icon.svg?v=2" is treated as a
            // bitmap.
            return uri.OriginalString.EndsWith(".svg", StringComparison.OrdinalIgnoreCase);
        }

        private static BitmapImage CreateBitmapImage(Uri source)
        {
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            // OnLoad reads the whole image into memory during EndInit, so the source is not held
            // open afterwards.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.UriSource = source;
            bitmap.EndInit();
            // Freezing makes the bitmap unchangeable and usable from other threads.
            bitmap.Freeze();
            return bitmap;
        }
    }
}
