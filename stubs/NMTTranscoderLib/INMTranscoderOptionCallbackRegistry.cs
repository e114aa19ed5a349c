// Stand-in for the NMT transcoder COM library: option: callbacks.
using System;

namespace NMTTranscoderLib
{
    public interface INMTranscoderOptionCallbackRegistry
    {
        int Register(object callback);

        void Unregister(int id);
    }
}
