/*
 * Context menu item that does all its setup when it is initialized. It takes the application's
 * MenuItem style, builds its header from a resource string plus a fixed suffix, and picks one of
 * two icon sets from a silent license limitation check. SetIcons turns each non-null icon URI into
 * a BitmapImage and hands it to ContextMenuHelper as the default or disabled icon. SetPriority
 * then gives the item the ordering value 810.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using Elnolin.Sdk.Helper;
using Ellemex.License;
using Elnolin.Sdk.Composition;
using Ellemex.Core;


namespace Elnolin.Sdk.Controls
{
    public class OpenCalmeVanMenuItem : MenuItem
    {
        public OpenCalmeVanMenuItem()
        {
            AddHandlers();
        }

        private void AddHandlers()
        {
            // Initialized carries all the setup, and the Loaded and Unloaded handlers do nothing.
            this.Initialized += new System.EventHandler(OnInitialized);
            this.Loaded += new System.Windows.RoutedEventHandler(OnLoaded);
            this.Unloaded += new System.Windows.RoutedEventHandler(OnUnloaded);

        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {

        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// The leading space separates this suffix from the resource string in the header.
        /// </summary>
        private const string CALMEVAN_APPNAME = @" Ellemex PhotoSnap";

        private void OnInitialized(object sender, EventArgs e)
        {
            // TryFindResource returns null when no MenuItem style is found, and in that case Style
            // is set to null.
            var resources = Application.Current.TryFindResource(typeof(MenuItem)) as Style;
            this.Style = resources;

            this.Header = Elnolin.Sdk.Resources.Strings.IDS_OPEN_CALMEVAN + CALMEVAN_APPNAME;
            IconSet iconsEnabled = new IconSet()
            {
                Default = new Uri(@"pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_psn_16.png", UriKind.RelativeOrAbsolute),
                Disabled = new Uri(@"pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_psn_16_disable.png", UriKind.RelativeOrAbsolute)
            };

            IconSet iconsDisabled = new IconSet()
            {
                Default = new Uri(@"pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_Upgrade_16.png", UriKind.RelativeOrAbsolute),
                Disabled = new Uri(@"pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_Upgrade_16.png", UriKind.RelativeOrAbsolute)
            };

            bool isEnabled = LicenseHelper.GetLimitation(LicenseLimitationId.SS_FEATURES_SNAP_EVERY_VIDEO, GetLimitation_Flag.GETLIMIT_FLAG_SILENT);
            // When the limitation check returns false, the upgrade image is used for both the
            // enabled and the disabled icon.
            if (!isEnabled)
            {
                SetIcons(this, iconsDisabled);
            }
            else
            {
                SetIcons(this, iconsEnabled);
            }

            ContextMenuHelper.SetPriority(this, 810);
        }

        /// <summary>
        /// Does nothing for a null set, and a null URI leaves that icon unset, so a set may supply
        /// only one of the two images.
        /// </summary>
        internal static void SetIcons(MenuItem mi, IIconSet icons)
        {
            if (null == icons)
            {
                return;
            }

            if (null != icons.Default)
            {
                BitmapImage imageDefault = new BitmapImage(icons.Default);
                ContextMenuHelper.SetMenuItemIconDefault(mi, imageDefault);

            }
            if (null != icons.Disabled)
            {
                BitmapImage imageDisabled = new BitmapImage(icons.Disabled);
                ContextMenuHelper.SetMenuItemIconDisabled(mi, imageDisabled);

            }
        }

    }
}
