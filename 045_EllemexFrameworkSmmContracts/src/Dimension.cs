using System;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.SmmContracts
{
    [Guid("55B4D809-E3DA-4285-9BAC-DB9B1637F0EB")]
    [ComVisible(true)]
    public struct Dimension
    {
        #if CODE_ANALYSIS
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Type is exported to COM")]
        #endif
        public int Width;
        #if CODE_ANALYSIS
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Type is exported to COM")]
        #endif
        public int Height;

        #region Overrides

        public override string ToString()
        {
            return "W:" + Width.ToString(System.Globalization.CultureInfo.InvariantCulture) + " H:" + Height.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
