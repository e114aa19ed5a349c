// Stand-in for NEE.INeCustomData of the maker's editing engine (COM interop): custom data that the program attaches to a timeline object by key.
using System;

namespace NEE
{
    public interface INeCustomData
    {
        void SetData(Guid key, object value);

        object GetData(Guid key);
    }
}
