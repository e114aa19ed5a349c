// Stand-in for ACMELib._ACMEGUIDplusVariant of the maker's menu-template library (COM interop): a menu template's id and variant key.
using System;

namespace ACMELib
{
    public struct _ACMEGUIDplusVariant
    {
        public Guid guid;
        public byte[] variantKey;
    }
}
