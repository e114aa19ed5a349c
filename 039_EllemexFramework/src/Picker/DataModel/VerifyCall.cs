/*
 * In debug builds, asserts that the caller runs on an STA thread; the Conditional attribute drops
 * these calls from other builds.
 */
using System.Diagnostics;
using System.Threading;

namespace Ellemex.Framework.Picker.DataModel
{
    internal static class VerifyCall
    {
        [Conditional("DEBUG")]
        public static void OnSTAThread()
        {
            Trace.Assert(Thread.CurrentThread.GetApartmentState() == ApartmentState.STA, "Call must be made on STA thread.", TraceHelper.GetCallFrame(1, 2));
        }
    }
}
