using System;
using System.Collections.Generic;

namespace MiniHub
{
    /// <summary>
    /// The media library keys of the files that the user added in the media browser (MiniHub).
    /// </summary>
    public class KeysAddedEventArgs : EventArgs
    {
        public KeysAddedEventArgs(IEnumerable<long> keys)
        {
            this.Keys = keys;
        }

        public IEnumerable<long> Keys { get; private set; }
    }
}
