/*
 * Asserts that the caller runs on a single-threaded apartment thread, and only in builds that
 * define DEBUG, since other builds drop the calls.
 */
using System.Diagnostics;
using System.Threading;

namespace Ellemex.Framework.Picker.DataModel
{
  static class VerifyCall
  {
    [Conditional("DEBUG")]
    static public void OnSTAThread()
    {
      Trace.Assert(Thread.CurrentThread.GetApartmentState() == ApartmentState.STA, "Call must be made on STA thread.", TraceHelper.GetCallFrame(1, 2));
    }
  }
}
