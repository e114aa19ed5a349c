// Stand-in for the enum SUBSCRIBE_EVENT_FLAGS of NMDataServicesLib (the data-services engine).
using System;

namespace NMDataServicesLib
{
    [Flags]
    public enum SUBSCRIBE_EVENT_FLAGS
    {
        SUBSCRIBE_EVENT_FLAG_NONE = 0,
        /// <summary>Also report the changes in the subdirectories.</summary>
        SUBSCRIBE_EVENT_FLAG_INCLUDE_SUBTREE = 1,
    }
}
