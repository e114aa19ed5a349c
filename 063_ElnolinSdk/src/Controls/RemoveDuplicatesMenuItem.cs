/*
 * Context menu item that does all its setup when it is initialized. It takes the application's
 * MenuItem style, uses a resource string as its header, and picks one of two icon sets from a
 * silent license limitation check. SetIcons turns each non-null icon URI into a BitmapImage and
 * hands it to ContextMenuHelper as the default or disabled icon. The item gets the ordering value
 * 800 through SetPriority.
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
    public class RemoveDuplicatesMenuItem : MenuItem
    {

        public RemoveDuplicatesMenuItem()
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
        private void OnInitialized(object sender, EventArgs e)
        {
            // TryFindResource returns null when no MenuItem style is found, and in that case Style
            // is set to null.
            var resources = Application.Current.TryFindResource(typeof(MenuItem)) as Style;
            this.Style = resources;

            this.Header = Elnolin.Sdk.Resources.Strings.IDS_REMOVE_DUPLICATES;
            IconSet iconsEnabled = new IconSet()
            {
                Default = new Uri(@"pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_ndm_16.png", UriKind.RelativeOrAbsolute),
                Disabled = new Uri(@"pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_ndm_16_disable.png", UriKind.RelativeOrAbsolute)
            };

            IconSet iconsDisabled = new IconSet()
            {
                Default = new Uri(@"pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_Upgrade_16.png", UriKind.RelativeOrAbsolute),
                Disabled = new Uri(@"pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_Upgrade_16.png", UriKind.RelativeOrAbsolute)
            };

            // The check uses the same limitation id as OpenCalmeVanMenuItem, so both items show
            // the same icon state. When it returns false, the upgrade image is used for both the
            // enabled and the disabled icon.
            bool isEnabled = LicenseHelper.GetLimitation(LicenseLimitationId.SS_FEATURES_SNAP_EVERY_VIDEO, GetLimitation_Flag.GETLIMIT_FLAG_SILENT);
            if (!isEnabled)
            {
                SetIcons(this, iconsDisabled);
            }
            else
            {
                SetIcons(this, iconsEnabled);
            }

            // Ordering value for ContextMenuHelper. OpenCalmeVanMenuItem uses 810.
            ContextMenuHelper.SetPriority(this, 800);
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
