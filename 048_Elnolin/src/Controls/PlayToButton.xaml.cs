/*
 * Decides from PlayToPermit which of two children to show: theButton, which opens a license
 * advertisement or the DLNA options, or theBox. GetButtonVariant reduces the permit flags to one
 * ButtonVariants value, SetVisibilities applies it, and the click handler evaluates it again at
 * click time. While loaded, the control listens to the PlayToModel singleton and re-evaluates on
 * every change. The whole control stays collapsed unless the license check behind isUPnPSupported
 * passed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Elnolin.Sdk;
using Elnolin.Sdk.Helper;
using Ellemex.License;
using Elnolin.Helper.PlayTo;

namespace Elnolin.Controls
{
    internal class PlayToComboBox : ComboBox
    {
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
    }

    public partial class PlayToButton : UserControl
    {
        private enum ButtonVariants
        {
            Collapsed,
            ShowAdvertising,
            ShowOptions,
            ShowMenu,
            Greyed
        }

        /// <summary>
        /// isUPnPSupported is static, so the license lookup runs once and later instances reuse its
        /// result. The field is set to false before the call, so if the lookup throws, later
        /// instances skip it and stay collapsed.
        /// </summary>
        public PlayToButton()
        {
            if (isUPnPSupported == null)
            {
                isUPnPSupported = false;
                isUPnPSupported = LicenseHelper.GetLimitation(LicenseLimitationId.license_limitation_turn_on_UPnP, GetLimitation_Flag.Silent);
            }

            Visibility = isUPnPSupported == true ? Visibility.Visible : Visibility.Collapsed;

            Loaded += OnLoaded;
            Unloaded += self_Unloaded;

            InitializeComponent();

            theButton.Click += theButton_Click;
        }

        /// <summary>
        /// Subscribed on Loaded and removed on Unloaded, so the singleton does not keep an unloaded
        /// control alive. Any property change recomputes visibility.
        /// </summary>
        protected virtual void OnLoaded(object sender, RoutedEventArgs args)
        {
            ((Ellemex.Library.NotifyPropertyChangedImplementation)PlayToModel.Instance).PropertyChanged += ModelChanged;
            SetVisibilities();
        }

        void self_Unloaded(object sender, RoutedEventArgs e)
        {
            ((Ellemex.Library.NotifyPropertyChangedImplementation)PlayToModel.Instance).PropertyChanged -= ModelChanged;
        }

        /// <summary>
        /// Only the advertising and options variants act here; the other variants either collapse
        /// the button or disable it.
        /// </summary>
        private void theButton_Click(object sender, RoutedEventArgs e)
        {
            var buttonVariant = GetButtonVariant();
            if (buttonVariant == ButtonVariants.ShowAdvertising)
            {
                var limitedIds = new LicenseLimitationId[] { 
                        LicenseLimitationId.license_limitation_turn_on_UPnP,
                        LicenseLimitationId.license_limitation_PlayTo
                    };
                ShowAdvertising(limitedIds);
            }
            else if (buttonVariant == ButtonVariants.ShowOptions)
            {
                ShowOptions();
            }
        }

        private static void ShowOptions()
        {
            CompositionHelper.Default.Container.GetExportedValue<Elnolin.Sdk.ViewModels.IMainViewModel>().OpenOptionDialog(typeof(Elnolin.Plugins.DLNA.OptionTabs.DLNAOptionTab));
        }

        private static void ShowAdvertising(LicenseLimitationId[] limitedIds)
        {
            new PlayToErrorDisplayFactory().Get().ShowDefaultAdvertisementDialog(null, limitedIds);
        }

        /// <summary>
        /// Shows theButton for the advertising, options and greyed variants, theBox for the menu
        /// variant, and neither when collapsed. Only the greyed variant disables the button.
        /// </summary>
        private void SetVisibilities()
        {
            var buttonVariant = GetButtonVariant();
            if (buttonVariant == ButtonVariants.ShowAdvertising || buttonVariant == ButtonVariants.ShowOptions || buttonVariant == ButtonVariants.Greyed)
            {
                theButton.Visibility = Visibility.Visible;
                theBox.Visibility = Visibility.Collapsed;
            }
            else if (buttonVariant == ButtonVariants.ShowMenu)
            {
                theButton.Visibility = Visibility.Collapsed;
                theBox.Visibility = Visibility.Visible;
            }
            else
            {
                theButton.Visibility = Visibility.Collapsed;
                theBox.Visibility = Visibility.Collapsed;
            }

            if (buttonVariant == ButtonVariants.Greyed)
            {
                theButton.IsEnabled = false;
            }
            else
            {
                theButton.IsEnabled = true;
            }
        }

        private void ModelChanged(Object sender, System.EventArgs args)
        {
            SetVisibilities();
        }

        /// <summary>
        /// Branches are tried in order and the first match wins. Combinations none of them cover
        /// keep the ShowAdvertising default, for example CanStream and CanStreamSlideshow true with
        /// CanPlayTo false. With CanStream and CanPlayTo true and the media server off, the third
        /// branch gives ShowOptions whatever CanStreamSlideshow is. IsTemporarilyDisabled then
        /// overrides every result, Collapsed included.
        /// </summary>
        private static ButtonVariants GetButtonVariant()
        {
            var buttonState = ButtonVariants.ShowAdvertising;
            if (PlayToPermit.CanStream && !PlayToPermit.CanPlayTo && !PlayToPermit.CanStreamSlideshow)
            {
                buttonState = ButtonVariants.ShowAdvertising;
            }
            else if (PlayToPermit.CanStream && PlayToPermit.CanPlayTo
                    && !PlayToPermit.CanStreamSlideshow && PlayToPermit.IsMediaServerEnabled)
            {
                buttonState = ButtonVariants.ShowMenu;
            }
            else if (PlayToPermit.CanStream && PlayToPermit.CanPlayTo && !PlayToPermit.IsMediaServerEnabled)
            {
                buttonState = ButtonVariants.ShowOptions;
            }
            else if (PlayToPermit.CanStream && PlayToPermit.CanPlayTo
                    && PlayToPermit.CanStreamSlideshow && PlayToPermit.IsMediaServerEnabled)
            {
                buttonState = ButtonVariants.ShowMenu;
            }
            else if (!PlayToPermit.CanStream && !PlayToPermit.CanPlayTo && !PlayToPermit.CanStreamSlideshow)
            {
                buttonState = ButtonVariants.Collapsed;
            }

            if (PlayToPermit.IsTemporarilyDisabled)
            {
                buttonState = ButtonVariants.Greyed;
            }

            return buttonState;
        }

        private static bool? isUPnPSupported;
    }
}
