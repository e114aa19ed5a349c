/*
 * Holds the bindable state of one button on a registration page: visibility, caption, image
 * placement, three icons and a command. Each setter stores the new value and calls
 * ReportPropertyChanged with the property's name, but only when the value differs from the stored
 * one. Assigning the same value again therefore sends no notification.
 */
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using Ellemex.MediaLibrary;
using System.Windows.Media;

namespace Elnolin.ViewModels
{
    public sealed class AccountRegistrationButton : ViewModelBase
    {
        #region Private Members
        private bool isVisible;
        private string caption;
        private ContentPlacement imagePlacement;
        private ImageSource defaultIcon;
        private ImageSource disabledIcon;
        private ImageSource hoverIcon;
        #endregion
        #region Public Properties

        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                // This guard stops repeated equal assignments from raising change events.
                if (isVisible != value)
                {
                    isVisible = value;
                    // The string passed here must match the property name exactly, or listeners
                    // keyed on the name will not see the change.
                    ReportPropertyChanged("IsVisible");
                }
            }
        }

        public string Caption
        {
            get
            {
                return caption;
            }
            set
            {
                // The string != operator compares text, so setting an equal caption held in
                // another string instance raises no event.
                if (caption != value)
                {
                    caption = value;
                    ReportPropertyChanged("Caption");
                }
            }
        }

        public ContentPlacement  ImagePlacement
        {
            get
            {
                return imagePlacement;
            }
            set
            {
                // ContentPlacement values are compared directly, so only a different placement
                // raises a notification.
                if (imagePlacement != value)
                {
                    imagePlacement = value;
                    ReportPropertyChanged("ImagePlacement");
                }
            }
        }

        public ImageSource DefaultIcon
        {
            get
            {
                return defaultIcon;
            }
            set
            {
                // The icon setters compare with the != operator, which counts null as different
                // from any image.
                if (defaultIcon != value)
                {
                    defaultIcon = value;
                    ReportPropertyChanged("DefaultIcon");
                }
            }
        }

        public ImageSource DisabledIcon
        {
            get
            {
                return disabledIcon;
            }
            set
            {
                if (disabledIcon != value)
                {
                    disabledIcon = value;
                    ReportPropertyChanged("DisabledIcon");
                }
            }
        }

        public System.Windows.Media.ImageSource HoverIcon
        {
            get
            {
                return hoverIcon;
            }
            set
            {
                if (hoverIcon != value)
                {
                    hoverIcon = value;
                    ReportPropertyChanged("HoverIcon");
                }
            }
        }

        /// <summary>
        /// Unlike the other properties, Command is an auto-property and raises no change
        /// notification when it is assigned.
        /// </summary>
        public System.Windows.Input.ICommand Command
        {
            get;
            set;
        }
        #endregion
    }
}
