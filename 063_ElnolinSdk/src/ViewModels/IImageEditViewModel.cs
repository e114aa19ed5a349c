/*
 * Holds image editing state: full-screen and clip selection flags, photo stripe permission and a
 * startup action. It also offers a library check that takes an Action.
 */
using System;

namespace Elnolin.Sdk.ViewModels
{
    public interface IImageEditViewModel
    {
        bool IsFullScreenWindowOpen { get; }

        bool EnsureFileIsInLibrary(Action postProcessing);

        bool IsClipSelectionActive { get; set; }

        void SetIsPhotoStripeAllowed(bool value);

        Action StartupAction { get; set; }
    }
}
