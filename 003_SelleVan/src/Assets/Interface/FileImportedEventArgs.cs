using System;

namespace SelleVan.Assets.Interface
{
    /// <summary>
    /// A video file was imported into the project.
    /// </summary>
    public class FileImportedEventArgs : EventArgs
    {
    }
}
