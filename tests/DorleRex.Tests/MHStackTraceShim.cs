// Until DorleRex compiles (then this file goes with the linked sources): the log that
// CommandLineOptions writes to. DorleRex.MHStackTrace itself touches WPF types, which Mono can't load
// while xunit looks at its methods.
namespace DorleRex
{
    internal class MHStackTrace
    {
        public static readonly MHStackTrace Instance = new MHStackTrace();

        public void TraceMessage(string message)
        {
            System.Diagnostics.Trace.WriteLine(message);
        }
    }
}
