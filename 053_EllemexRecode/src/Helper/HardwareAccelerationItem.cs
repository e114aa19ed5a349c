/*
 * Serializable records of hardware acceleration results: one holds a mode with a 4K flag, the
 * other raw HEVC support values per GPU vendor.
 */
using Ellemex.Recode.CommonContracts.Encoding;
using System;

namespace Ellemex.Recode.Helper
{
    [Serializable]
    public class HardwareAccelerationItem
    {
        public HardwareAccelerationMode mHardwareAccelerationMode;
        public bool mIsSupport4k;
    }

    [Serializable]
    public class H265HWASupport
    {
        public int SupportedINTEL265;
        public int SupportedNVIDIA265;
        public int SupportedATI265;
    }
}
