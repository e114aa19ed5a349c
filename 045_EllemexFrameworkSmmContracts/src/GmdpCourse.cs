using System;

namespace Ellemex.Framework.SmmContracts
{
#if CODE_ANALYSIS
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames")]
#endif
    [System.Flags]
    public enum GmdpCourse
    {
        None = 0x0,
        Extraction = 0x1,
    }
}
