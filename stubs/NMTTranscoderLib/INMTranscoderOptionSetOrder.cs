// Stand-in for the NMT transcoder COM library: option: the order of an item.
using System;

namespace NMTTranscoderLib
{
    public interface INMTranscoderOptionSetOrder
    {
        int GetOrderNumber();

        void SetOrderNumber(int orderNumber);
    }
}
