namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// When a profiled delegate is slow: above MaxTimeInMilliseconds the Message is written to the
    /// trace with the delegate and its time, and with ShallShowAssertion a debug assertion is shown too.
    /// </summary>
    public class DelegateProfilerArguments
    {
        public int MaxTimeInMilliseconds { get; set; }

        public string Message { get; set; }

        public bool ShallShowAssertion { get; set; }
    }
}
