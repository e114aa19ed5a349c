/*
 * Provides a tools button, bound to itself, whose popup menu offers two disc actions: erasing a
 * disc and showing disc information. Clicking the button first runs a license-limitation check for
 * disc maintenance, and only opens the popup when that check succeeds. Opening it sets IsPopup,
 * whose setter swaps the button images between the "down" (closed) and "up" (open) expander
 * images. Each action runs through a command that creates a fresh burn wrapper, shows its dialog,
 * disposes it, and logs rather than rethrows any exception.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using BackItUp.NLogger;
using BackItUp.Theme.Models;
using Utilities.Common;
using BackItUp.Infrastructure.Burn;
using BackItUp.Infrastructure;
using System.ComponentModel;
using Microsoft.Practices.Prism.Commands;
using BackItUp.Infrastructure.Extensions;
using BackItUp.Theme.CustomControl;
using BackItUp.Infrastructure.EllemexAPIWrapper;
using Ellemex.License;

namespace BackItUp.Modules.Home.Controls
{
    public partial class ToolsButton : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Filled with the two menu actions in the constructor. Adding items does not raise
        /// PropertyChanged; only replacing the whole list does.
        /// </summary>
        private IList<ActionItem> popupActions = new List<ActionItem>();
        public IList<ActionItem> PopupActions
        {
            get { return popupActions; }
            set
            {
                popupActions = value;
                OnPropertyChanged("PopupActions");
            }
        }
        private bool isPopup = false;
        public bool IsPopup
        {
            get { return isPopup; }
            set
            {
                // Setting IsPopup also assigns both image properties through their setters, so the
                // bound images refresh in the same step.
                isPopup = value;
                OnPropertyChanged("IsPopup");
                if (isPopup)
                {
                    ImageNormal = popupImageNormal;
                    ImageHover = popupImageHover;
                }
                else
                {
                    ImageNormal = stickImageNormal;
                    ImageHover = stickImageHover;
                }
            }
        }

        private ImageSource imageNormal;
        public ImageSource ImageNormal
        {
            get { return imageNormal; }
            set
            {
                imageNormal = value;
                OnPropertyChanged("ImageNormal");
            }
        }

        private ImageSource imageHover;
        public ImageSource ImageHover
        {
            get { return imageHover; }
            set
            {
                imageHover = value;
                OnPropertyChanged("ImageHover");
            }
        }

        public ICommand EraseDiscCommand { get; private set; }

        public ICommand ShowDiscInfoCommand { get; private set; }

        private ImageSource stickImageNormal;

        private ImageSource stickImageHover;

        private ImageSource popupImageNormal;

        private ImageSource popupImageHover;

        public ToolsButton()
        {
            InitializeComponent();
            // The control is its own DataContext, so XAML bindings resolve directly against these
            // properties.
            this.DataContext = this;

            // All four images are loaded once up front, so toggling IsPopup only swaps references.
            stickImageNormal = ResourceProvider.LoadImageSource("IMG_EXPANDER_DOWN_NORMAL");
            stickImageHover = ResourceProvider.LoadImageSource("IMG_EXPANDER_DOWN_HOVER");
            popupImageNormal = ResourceProvider.LoadImageSource("IMG_EXPANDER_UP_HOVER");
            popupImageHover = ResourceProvider.LoadImageSource("IMG_EXPANDER_UP_HOVER");

            // The control starts in the closed state, showing the "down" images.
            ImageNormal = stickImageNormal;
            ImageHover = stickImageHover;

            // CanExcute always returns true, so both commands are always enabled.
            EraseDiscCommand = new DelegateCommand<object>(OnEraseDisc, CanExcute);
            ShowDiscInfoCommand = new DelegateCommand<object>(OnDiscInfo, CanExcute);

            PopupActions.Add(new ActionItem
            {
                Header = ResourceProvider.LoadString("IDS_ERASE_DISC"),
                Command = this.EraseDiscCommand
            });

            PopupActions.Add(new ActionItem
            {
                Header = ResourceProvider.LoadString("IDS_DISC_INFO"),
                Command = this.ShowDiscInfoCommand
            });
        }

        private void ToolsBtn_Click(object sender, RoutedEventArgs e)
        {
            // The GLF_NO_TRIAL flag is passed with the disc-maintenance limitation. When the
            // result is false, the method returns early and IsPopup is left unchanged.
            var result = EllemexLicenseManager.Instance.SimpleActivateLicenseLimitation(LicenseLimitationId.NBL_LLID_FUNCTION_DISC_MAINTENANCE, GetLimitation_Flag.GLF_NO_TRIAL);
            LogHelper.UILogger.DebugFormat("Activation result: {0}", result.ToString());
            if (result == false)
            {
                return;
            }
            // This handler only ever sets IsPopup to true.
            IsPopup = true;
        }

        public void OnEraseDisc(object obj)
        {
            try
            {
                AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.EraseDisc);
                // A new wrapper is created for each action and disposed after the dialog call
                // returns.
                BurnAPIWrapper burn = new BurnAPIWrapper();
                burn.ShowEraseDiscDialog();
                burn.Dispose();
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so a failing dialog never propagates out
                // of the command.
                LogHelper.UILogger.Error("OnEraseDisc:", ex);
            }
        }

        public void OnDiscInfo(object obj)
        {
            try
            {
                AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.DiscInfo);
                BurnAPIWrapper burn = new BurnAPIWrapper();
                burn.ShowDiscInfoDialog();
                burn.Dispose();
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("OnDiscInfo:", ex);
            }
        }

        /// <summary>
        /// DelegateCommand&lt;object&gt; uses this parameter overload; the parameterless one is not
        /// wired to either command.
        /// </summary>
        protected bool CanExcute(object parameter)
        {
            return true;
        }

        protected bool CanExcute()
        {
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyInfo)
        {
            // With no subscribers, the notification is simply skipped.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyInfo));
            }
        }
    }
}
