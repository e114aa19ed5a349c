using System.Diagnostics;

namespace Ellemex.Framework.Picker.DataModel
{
    /// <summary>A class to hold helper to do the verification.
    /// If a verification fail, it means there's a bug in the code,
    /// not something abnormal in the environment or user input.
    /// As a convention, this will be used in the main thread,
    /// so Trace will be used to raise an exception, from the 
    /// programmer's perspective.
    /// </summary>
    static class VerifyCall
    {
        /// <summary>
        /// Because of Conditional("DEBUG"), calls to this method, including evaluation of their
        /// arguments, disappear from builds without DEBUG defined.
        /// </summary>
        [Conditional("DEBUG")]
        public static void OnSTAThread()
        {
            Trace.Assert(System.Threading.Thread.CurrentThread.GetApartmentState() ==
                System.Threading.ApartmentState.STA,
                "Call must be made on STA thread.",
                TraceHelper.GetCallFrame(1, 2));

        }

    }
}
