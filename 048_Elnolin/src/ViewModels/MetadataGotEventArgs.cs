using System;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Raised when the information of a medium has been got (CDInformationViewModel.MetadataGot);
    /// the subclass carries what was got for its kind of medium.
    /// </summary>
    public class MetadataGotEventArgs : EventArgs
    {
    }
}
