using System;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Passed with IThumbnailProvider.IsExtractionAllowed.
    /// </summary>
    public class IsExtractionAllowedEventArgs : EventArgs
    {
    }
}
