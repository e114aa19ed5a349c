using System;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// The bits of the RecodeAssemblies licence limitation: each names an optional component
    /// the licence includes.
    /// </summary>
    [Flags]
    public enum RecodeAssemblyFlags
    {
        None = 0,
        H265 = 1
    }
}
