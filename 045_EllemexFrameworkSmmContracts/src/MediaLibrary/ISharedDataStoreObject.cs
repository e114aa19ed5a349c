using System;

namespace Ellemex.Framework.SmmContracts.MediaLibrary
{
    /// <summary>
    /// Data that several programs share. Retrieve reads the shared state; DataVersion grows with
    /// each change, and equals FreshDataVersion while nothing was ever stored.
    /// </summary>
    public interface ISharedDataStoreObject
    {
        event EventHandler DataChanged;

        int DataVersion { get; }

        int FreshDataVersion { get; }

        void Retrieve();
    }
}
