/*
 * Base class for account-creation pages. It reports the creation title from the string resources.
 * Its constructor runs the base constructor first and then sets up the inherited first button: it
 * makes the button visible, places its image with ImageButtom, and loads three icons for it.
 */
using System;
using Ellemex.MediaLibrary;

namespace Elnolin.ViewModels
{
    public abstract class AccountCreationPage : AccountRegistrationPage
    {
        #region Overrides

        public override string Title
        {
            get
            {
                return Elnolin.Resources.Strings.IDS_ACCOUNT_REGISTRATION_TITLE_CREATION;
            }
        }
        #endregion

        #region Constructor
        protected AccountCreationPage()
            : base()
        {
            PriorOneButton.IsVisible = true;
            PriorOneButton.ImagePlacement = Sdk.Helper.ContentPlacement.ImageButtom;
            // The hover, disabled and default icons are each built from a pack URI that points
            // into another assembly's resource icons.
            PriorOneButton.HoverIcon = ImageProvider.CreateImageSource(new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_Next_hover_32.png"), false);
            PriorOneButton.DisabledIcon = ImageProvider.CreateImageSource(new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_Next_disabled_32.png"), false);
            PriorOneButton.DefaultIcon = ImageProvider.CreateImageSource(new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_Next_32.png"), false);
        }
        #endregion
    }
}
